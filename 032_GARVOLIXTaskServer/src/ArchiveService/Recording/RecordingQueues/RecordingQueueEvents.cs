/*
 * Keeps a per-key queue of pending recording changes, each a linked list of RecordingEvent
 * wrapping either a MarshalArchiveEvent or a MarshalRecordFile, shared through the single
 * Instance. Producers call the EventAdd, EventUpdate and EventComplete overloads or Equeue, which
 * all funnel into InsertQueueInternal. A consumer takes everything at once with Dequeue and can
 * drop single entries with Remove. The two lookup methods let callers see the queued state of an
 * event or its record files before the queue is flushed.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
    internal class RecordingQueueEvents : GenericSimpleHolder<string, LinkedList<RecordingEvent>>,
                                          IRecordingQueueEvents
    {
        /// <summary>
        /// Shared instance; the constructor is protected, so other code reaches the queues through
        /// this field or a subclass.
        /// </summary>
        public static readonly RecordingQueueEvents Instance = new RecordingQueueEvents();

        /// <summary>
        /// Guards every read and write of the inherited _collection in this class, so inserts,
        /// dequeues and lookups each see a consistent set of lists.
        /// </summary>
        private readonly object _lockObject = new object();

        protected RecordingQueueEvents()
            : base(false, true) {}

        #region IRecordingQueueEvents Members

        public void EventAdd(MarshalArchiveEvent archiveEvent)
        {
            InsertQueue(archiveEvent, RecordingEventState.Add);
        }

        public void EventUpdate(MarshalArchiveEvent archiveEvent)
        {
            InsertQueue(archiveEvent, RecordingEventState.Update);
        }

        public void EventComplete(MarshalArchiveEvent archiveEvent)
        {
            InsertQueue(archiveEvent, RecordingEventState.Complete);
        }

        public void EventAdd(MarshalRecordFile recordFile)
        {
            InsertQueue(recordFile, RecordingEventState.Add);
        }

        public void EventUpdate(MarshalRecordFile recordFile)
        {
            InsertQueue(recordFile, RecordingEventState.Update);
        }

        public void EventComplete(MarshalRecordFile recordFile)
        {
            InsertQueue(recordFile, RecordingEventState.Complete);
        }

        /// <summary>
        /// Queues an already built event under the same merge rules as the typed overloads.
        /// </summary>
        public void Equeue(RecordingEvent recordingEvent)
        {
            InsertQueueInternal(recordingEvent);
        }

        public List<KeyValuePair<string, LinkedList<RecordingEvent>>> Dequeue()
        {
            Dictionary<string, LinkedList<RecordingEvent>> copy;
            List<KeyValuePair<string, LinkedList<RecordingEvent>>> copyFile, copyEvent;
            lock (_lockObject)
            {
                // Only the dictionary is copied; the lists stay the same objects, so the caller is
                // left holding them once the collection is cleared below.
                copy = _collection.ToDictionary(e => e.Key, e => (e.Value));
                // Record-file queues come first in the result and archive-event queues after. A
                // key whose list is empty, or whose first item holds another type, is not returned
                // but is still discarded by the Clear.
                copyFile =
                    copy.Where(
                        re =>
                        re.Value.First != null &&
                        re.Value.First.Value.Obj is MarshalRecordFile).
                         ToList();
                copyEvent =
                    copy.Where(
                        re =>
                        re.Value.First != null &&
                        re.Value.First.Value.Obj is MarshalArchiveEvent).
                         ToList();
                copyFile.AddRange(copyEvent);
                _collection.Clear();
            }
            return copyFile;
        }

        public void Remove(RecordingEvent recordingEvent)
        {
            lock (_lockObject)
            {
                if (recordingEvent == null)
                {
                    return;
                }

                // An Add entry stands for the whole key, so removing it drops the entire queue,
                // including any later updates and completes.
                if (recordingEvent.State == RecordingEventState.Add)
                {
                    _collection.Remove(recordingEvent.Key);
                }
                else
                {
                    var queue = GetValue(recordingEvent.Key);

                    if (queue != null)
                    {
                        // Find matches by Equals and removes only the first equal node.
                        var node = queue.Find(recordingEvent);

                        if (node != null)
                        {
                            queue.Remove(node);
                        }
                    }
                }

                // Drops a key left with an empty list, so that InsertQueueInternal later treats
                // that key as new.
                if (_collection.ContainsKey(recordingEvent.Key) &&
                    _collection[recordingEvent.Key].Count == 0)
                {
                    _collection.Remove(recordingEvent.Key);
                }
            }
        }

        public MarshalArchiveEvent GetExternalEventFromQueue(System.Guid externalEventGuid)
        {
            lock (_lockObject)
            {
                // Picks the last key in enumeration order whose newest item is an archive event
                // with the given external guid. When none matches, the default pair has a null
                // Value.
                var entry =
                    _collection.LastOrDefault(
                        pair =>
                        pair.Value != null &&
                        pair.Value.Last != null &&
                        pair.Value.Last.Value.IsEvent() &&
                        ((MarshalArchiveEvent) pair.Value.Last.Value.Obj).ExternalEvent == externalEventGuid);
                if (entry.Value == null)
                {
                    return null;
                }
                var last = entry.Value.LastOrDefault();
                // A queued Remove means the event is on its way out, so it is reported as absent.
                if (last != null && last.State == RecordingEventState.Remove)
                {
                    return null;
                }
                return last != null ? last.Obj as MarshalArchiveEvent : null;
            }
        }

        public List<MarshalRecordFile> GetRecordFileFromQueue(System.Guid eventGuid)
        {
            lock (_lockObject)
            {
                // Selects keys whose newest item is a record file listing eventGuid, then replays
                // each of those lists in order.
                var pairs =
                    _collection.Where(
                        pair =>
                        pair.Value != null &&
                        pair.Value.Last != null &&
                        !pair.Value.Last.Value.IsEvent() &&
                        ((MarshalRecordFile) pair.Value.Last.Value.Obj).Events.Contains(eventGuid)).
                               ToList();
                var queue = new List<MarshalRecordFile>();
                foreach (var pair in pairs)
                {
                    foreach (var val in pair.Value)
                    {
                        var mRecordFile = val.Obj as MarshalRecordFile;
                        // Replay rule: a Remove item deletes an already collected file with the
                        // same Guid, and any other item adds its file only if that Guid is not yet
                        // present, so the first copy wins. For [Add f1, Remove f1] the result is
                        // empty; for [Add f1, Complete f1] it holds the object from the Add.
                        if (mRecordFile != null && val.State == RecordingEventState.Remove)
                        {
                            var rm = queue.FirstOrDefault(r => r.Guid == mRecordFile.Guid);
                            if (rm != null)
                            {
                                queue.Remove(rm);
                            }
                        }
                        else if (mRecordFile != null && queue.All(r => r.Guid != mRecordFile.Guid))
                        {
                            queue.Add(mRecordFile);
                        }
                    }
                }
                return queue;
            }
        }

        #endregion

        private void InsertQueue(MarshalArchiveEvent archiveEvent, RecordingEventState state)
        {
            InsertQueueInternal(new RecordingEvent(archiveEvent, state));
        }

        private void InsertQueue(MarshalRecordFile recordFile, RecordingEventState state)
        {
            InsertQueueInternal(new RecordingEvent(recordFile, state));
        }

        /// <summary>
        ///     Вставляем событие в очередь
        /// </summary>
        private void InsertQueueInternal(RecordingEvent recordEvent)
        {
            lock (_lockObject)
            {
                if (!_collection.ContainsKey(recordEvent.Key))
                {
                    // A Complete for a key with no pending queue is dropped rather than starting a
                    // new one.
                    if (recordEvent.State == RecordingEventState.Complete)
                    {
                        return;
                    }
                    SetValue(recordEvent.Key, new LinkedList<RecordingEvent>());
                }

                var queue = GetValue(recordEvent.Key) ?? new LinkedList<RecordingEvent>();

                // Updates are merged instead of appended: into the first Add if one exists, else
                // into the newest item, so only an Update for a freshly created, empty queue gets
                // appended. For example, [Add] plus an Update still holds one item, and [Complete]
                // plus an Update changes that Complete.
                if (recordEvent.State == RecordingEventState.Update)
                {
                    //если в очереди есть событие Add - обновляем его
                    var add_event = queue.FirstOrDefault(val => val.State == RecordingEventState.Add);
                    if (add_event != null)
                    {
                        add_event.Update(recordEvent);
                        return;
                    }

                    //если события Add нет - обновляем последнее из очереди
                    var r = queue.LastOrDefault();
                    if (r != null)
                    {
                        r.Update(recordEvent);
                        return;
                    }
                }

                // Add, Complete and any other state are appended at the end, keeping arrival order
                // for the consumer.
                queue.AddLast(recordEvent);
            }
        }
    }
}
