/*
 * Keeps two queues keyed by Guid, one for archive events and one for record files, and wraps each
 * entry in a RecordingEvent. Enqueueing adds a new entry or replaces an existing one, keeping the
 * old entry's first-save flag. Dequeue calls drain either everything or only the entries ready to
 * save. Removing an object also strips its Guid from the cross-references held by objects in the
 * other queue. Each dictionary is locked on itself, and where both are held, _events is always
 * locked before _files.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;

using MarshalObject=GARVOLIX.MarshalObjects.Marshal.MarshalObject;
using MarshalArchive=GARVOLIX.MarshalObjects.Marshal.Archive;


namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Holders
{
    internal class RecordingQueueEventsHolder:IRecordingQueueEventsHolder, IDisposable
    {
        /// <summary>
        /// Keyed by the Guid of the wrapped event, the same key used on insert and removal.
        /// </summary>
        private readonly Dictionary<Guid, RecordingEvent<MarshalArchive.MarshalArchiveEvent>> _events =
            new Dictionary<Guid, RecordingEvent<MarshalArchive.MarshalArchiveEvent>>();

        private readonly Dictionary<Guid, RecordingEvent<MarshalArchive.MarshalRecordFile>> _files =
            new Dictionary<Guid, RecordingEvent<MarshalArchive.MarshalRecordFile>>();

        /// <summary>
        /// Dispatch uses the runtime type, not T, so only exact MarshalArchiveEvent and
        /// MarshalRecordFile instances are accepted.
        /// </summary>
        public void Equeue<T>(T mEvent, RecordingEventState state = RecordingEventState.AddOrUpdate,int countTrySave=0)
            where T : MarshalObject
        {
            InsertQueueInternal(mEvent, state,countTrySave);
        }

        public void RemoveFromQueue<T>(T mEvent)
            where T : MarshalObject
        {
            RemoveFromQueueInternal(mEvent);
        }

        /// <summary>
        /// With isAll it returns a snapshot and clears the queue. Otherwise it takes only entries
        /// that are first saves or have a StopTime. Example: new event A has IsFirstSave true, and
        /// event B has IsFirstSave false with no StopTime; the call returns A and leaves B queued.
        /// </summary>
        public List<RecordingEvent<MarshalArchive.MarshalArchiveEvent>> DequeueEvents(bool isAll = true)
        {
            lock (_events)
            {
                if (isAll)
                {
                    var temp = _events.Values.ToList();
                    _events.Clear();
                    return temp;
                }
                else
                {
                    // The ToList copy is required, because the loop below removes keys from the
                    // dictionary being filtered.
                    var readyToSave = _events.Where(e => e.Value.IsFirstSave || e.Value.Value.StopTime.HasValue).ToList();
                    foreach (var kvp in readyToSave)
                    {
                        _events.Remove(kvp.Value.Value.Guid);
                    }
                    return readyToSave.Select(re => re.Value).ToList();
                }
            }
        }

        /// <summary>
        /// Works like DequeueEvents, but readiness depends on StopRecord instead of StopTime.
        /// </summary>
        public List<RecordingEvent<MarshalArchive.MarshalRecordFile>> DequeueRecordFiles(bool isAll = true)
        {
            lock (_files)
            {
                if (isAll)
                {
                    var temp = _files.Values.ToList();
                    _files.Clear();
                    return temp;
                }
                else
                {
                    var readyToSave = _files.Where(e => e.Value.IsFirstSave || e.Value.Value.StopRecord.HasValue).ToList();
                    foreach (var kvp in readyToSave)
                    {
                        _files.Remove(kvp.Value.Value.Guid);
                    }
                    return readyToSave.Select(re => re.Value).ToList();
                }
            }
        }

        /// <summary>
        /// Returns the wrapped events without their wrappers and leaves the queue untouched.
        /// </summary>
        public List<MarshalArchive.MarshalArchiveEvent> GetEvents()
        {
            lock (_events)
            {
                return _events.Values.Select(val => val.Value).ToList();
            }
        }

        /// <summary>
        /// Unlike GetEvents, this also clears the file queue, so the wrappers' state and counts are
        /// discarded along with it.
        /// </summary>
        public List<MarshalArchive.MarshalRecordFile> GetFiles()
        {
            lock (_files)
            {
                var temp = _files.Values.Select(val => val.Value).ToList();
                _files.Clear();
                return temp;
            }
        }


	    /// <summary>
	    /// Only the snapshot is taken under the lock; the scan returns the first event whose
	    /// ExternalEvent matches, or null if none does.
	    /// </summary>
	    public MarshalArchive.MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
	    {
	        RecordingEvent<MarshalArchive.MarshalArchiveEvent> archiveEvent;
	        lock (_events)
	        {
	            archiveEvent = _events.Values.ToList().FirstOrDefault(v => v.Value.ExternalEvent == externalEventGuid);
	        }
	        if (archiveEvent != null)
	        {
	            return archiveEvent.Value;
	        }
	        return null;
	    }

        /// <summary>
        /// Collects every queued file whose Events list holds the Guid, so the result is an empty
        /// list when there is no match. The lock covers the whole foreach statement.
        /// </summary>
        public List<MarshalArchive.MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
        {
            var recordFiles = new List<MarshalArchive.MarshalRecordFile>();
            lock (_files)
            foreach (var recordingEvent in _files.Values.ToList())
            {
                var currentFile = recordingEvent.Value;
                if (currentFile.Events.Contains(eventGuid))
                {
                    recordFiles.Add(currentFile);
                }
            }
            return recordFiles;
        }

        /// <summary>
        /// The lookup uses the wrapped value's Guid and checks events first, then files. It updates
        /// the stored wrapper, which need not be the argument. An unknown Guid changes nothing. The
        /// two locks are taken one after the other, never nested.
        /// </summary>
        public void SetFirstSave<T>(RecordingEvent<T> recordingEvent, bool isFirstSave) where T : MarshalObject
        {
            lock (_events)
            {
                if(_events.ContainsKey(recordingEvent.Value.Guid))
                {
                    _events[recordingEvent.Value.Guid].IsFirstSave = isFirstSave;
                    return;
                }
            }
            lock (_files)
            {
                if (_files.ContainsKey(recordingEvent.Value.Guid))
                {
                    _files[recordingEvent.Value.Guid].IsFirstSave = isFirstSave;
                }
            }
        }

        /// <summary>
        /// The caller's object is marked IsSendFromNode before it is wrapped, so the flag is set
        /// even when an existing entry is replaced.
        /// </summary>
        private void InsertQueueInternal<T>(T mEvent, RecordingEventState state, int countTrySave = 0) 
            where T :MarshalObject
        {
            if (mEvent.GetType() == typeof (MarshalArchive.MarshalArchiveEvent))
            {
                lock (_events)
                {
                    var archiveEvent = mEvent as MarshalArchive.MarshalArchiveEvent;
                    archiveEvent.IsSendFromNode = true;
                    var mRecEvent = new RecordingEvent<MarshalArchive.MarshalArchiveEvent>(archiveEvent, state, countTrySave);
                    // A replacement takes its state and count from the caller but its IsFirstSave
                    // from the old entry. Example: an event enqueued as new gets true,
                    // SetFirstSave later sets it to false, and enqueueing it again keeps false.
                    if (_events.ContainsKey(mRecEvent.Value.Guid))
                    {
                        mRecEvent.IsFirstSave = _events[mRecEvent.Value.Guid].IsFirstSave;
                        _events[mRecEvent.Value.Guid] = mRecEvent;
                        return;
                    }
                    // Only entries not yet in the queue start as first saves.
                    mRecEvent.IsFirstSave = true;
                    _events.Add(mRecEvent.Value.Guid, mRecEvent);
                }
                return;
            }

            if (mEvent.GetType() == typeof(MarshalArchive.MarshalRecordFile))
            {
                lock (_files)
                {
                    var recordFile = mEvent as MarshalArchive.MarshalRecordFile;
                    recordFile.IsSendFromNode = true;
                    var mRecEvent = new RecordingEvent<MarshalArchive.MarshalRecordFile>(recordFile, state, countTrySave);
                    if (_files.ContainsKey(mRecEvent.Value.Guid))
                    {
                        mRecEvent.IsFirstSave = _files[mRecEvent.Value.Guid].IsFirstSave ;
                        _files[mRecEvent.Value.Guid] = mRecEvent;
                        return;
                    }
                    mRecEvent.IsFirstSave = true;
                    _files.Add(mRecEvent.Value.Guid, mRecEvent);
                }
                return;
            }
            // Any other runtime type, including subclasses of the two handled ones, throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// The event branch matches with is, so subclasses are included, while the file branch
        /// needs the exact type. Any other type throws.
        /// </summary>
        public void RemoveFromQueueInternal<T>(T mEvent) where T : MarshalObject
        {
            if (mEvent is MarshalArchive.MarshalArchiveEvent)
            {
                lock (_events)
                {
                    _events.Remove(mEvent.Guid);

                    // The file queue is walked here while both locks are held.
                    lock (_files)
                    foreach (var recordFileFromQueue in _files.Values)
                    {
                        var file = recordFileFromQueue.Value;
                        // Iterating a copy lets the matching Guid be removed from the live list
                        // inside the loop.
                        foreach (var eventGuid in file.Events.ToList())
                        {
                            if (eventGuid == mEvent.Guid)
                            {
                                // The file is flagged again because its Events list has changed.
                                file.IsSendFromNode = true;
                                file.Events.Remove(eventGuid);
                            }
                        }
                    }
                }
            }
            else if (mEvent.GetType() == typeof(MarshalArchive.MarshalRecordFile))
            { 
                // Both locks are taken in the same order as in the event branch.
                lock (_events)
                lock (_files)
                {
                    _files.Remove(mEvent.Guid);

                    foreach (var archiveEventFromQueue in _events.Values)
                    {
                        var archiveEvent = archiveEventFromQueue.Value;
                        // A copy again, so RecordFiles can be changed while looping.
                        foreach (var recordFile in archiveEvent.RecordFiles.ToList())
                        {
                            var file = recordFile;
                            if (file.Guid == mEvent.Guid)
                            {
                                archiveEvent.IsSendFromNode = true;
                                archiveEvent.RecordFiles.Remove(file);
                            }
                        }
                    }

                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Clears both queues, so anything still queued is discarded.
        /// </summary>
        public void Dispose()
	    {
	        _events.Clear();
	        _files.Clear();
	    }
	}
}
