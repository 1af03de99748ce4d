/*
 * Wraps an archive event or a record file as a queue item keyed by channel GUID and item GUID, and
 * defines how such items match, merge and sort. Equals compares Key first, then keeps Remove items
 * apart from items in any other state, then compares payload fields by type. GetHashCode uses Key
 * alone, so equal items always hash alike. Update copies the changing fields from a matching item
 * into this item's payload. CompareTo orders items by key, then puts AddOrUpdate ahead of Remove,
 * then puts the oldest first.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
    /// <summary>
    /// One queued recording item holding either an archive event or a record file, with its state.
    /// Items are matched by Key and payload, and sorted by key, then by state and then by age.
    /// </summary>
    [Serializable]
    class RecordingEvent: IComparable
    {
        public readonly Guid Guid = Guid.NewGuid();
        /// <summary>
        /// Local time of construction; CompareTo uses it as the last tie-breaker, so two items made
        /// within the same clock tick compare as 0.
        /// </summary>
        public readonly DateTime CreateDate = DateTime.Now;

        /// <summary>
        /// Set only by the archive-event constructor; it stays false for record files.
        /// </summary>
        private bool _isEvent;
        public object Obj { get; private set; }
        public RecordingEventState State { get; private set; }
        public string Key { get; private set; }
        /// <summary>
        /// Starts at 0 and changes only through IncrementCount.
        /// </summary>
        public int Count { get; private set; }

        public RecordingEvent(MarshalArchiveEvent archiveEvent, RecordingEventState state)
        {
            Obj = archiveEvent;
            State = state;
            // Key is the channel GUID and event GUID joined by an underscore, so a record file
            // with the same two GUIDs gets the same Key.
            Key = String.Format("{0}_{1}", archiveEvent.ChannelGuid, archiveEvent.Guid);
            _isEvent = true;
        }

        public RecordingEvent(MarshalRecordFile recordFile, RecordingEventState state)
        {
            Obj = recordFile;
            State = state;
            Key = String.Format("{0}_{1}", recordFile.ChannelGuid, recordFile.Guid);
        }

        public void IncrementCount() { Count++; }

        public bool IsEvent() { return _isEvent; }

        public override bool Equals(object obj)
        {
            var e = obj as RecordingEvent;
            if (e == null)
                return false;

            if (Key != e.Key)
                return false;

            // A Remove item matches only another Remove item, so an add-or-update and a remove for
            // the same key stay distinct in sets and lookups.
            if ((State == RecordingEventState.Remove || e.State == RecordingEventState.Remove) && State != e.State)
                return false;

            // The payload type of this item picks the comparison; if the other item carries the
            // other type, the helper's cast fails and it returns false.
            var archiveEvent = Obj as MarshalArchiveEvent;
            if (archiveEvent != null)
                return EqualsArchiveEvent(this, e);

            return EqualsRecordFiles(this, e);
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        /// <summary>
        /// Does nothing unless the keys match and the payloads are equal by the type-specific
        /// check; State, Count and CreateDate are never changed.
        /// </summary>
        public void Update(RecordingEvent recordingEvent)
        {
            if (Key != recordingEvent.Key)
                return;

            var archiveEvent1 = Obj as MarshalArchiveEvent;
            if (archiveEvent1 != null)
            {
                UpdateArchiveEvent(this, recordingEvent);
                return;
            }

            UpdateRecordFiles(this, recordingEvent);
        }

        private bool EqualsArchiveEvent(RecordingEvent obj, RecordingEvent obj2)
        {
            var archiveEvent1 = obj.Obj as MarshalArchiveEvent;
            if (archiveEvent1 == null)
                return false;

            var archiveEvent2 = obj2.Obj as MarshalArchiveEvent;
            if (archiveEvent2 == null)
                return false;

            // StopTime and RecordFiles are left out of the match, so an event that later gains a
            // stop time or files still matches and can be merged by Update.
            return archiveEvent1.ChannelGuid == archiveEvent2.ChannelGuid &&
                   archiveEvent1.Guid == archiveEvent2.Guid && archiveEvent1.EventType == archiveEvent2.EventType &&
                   archiveEvent1.StartTime == archiveEvent2.StartTime &&
                   archiveEvent1.ExternalEvent == archiveEvent2.ExternalEvent;
        }

        private bool EqualsRecordFiles(RecordingEvent obj, RecordingEvent obj2)
        {
            var recordFile1 = obj.Obj as MarshalRecordFile;
            if (recordFile1 == null)
                return false;

            var recordFile2 = obj2.Obj as MarshalRecordFile;
            if (recordFile2 == null)
                return false;

            // Record-file items match only when channel, GUID and file path agree; encoding,
            // timing and event fields are free to differ.
            return recordFile1.ChannelGuid == recordFile2.ChannelGuid && recordFile1.Guid == recordFile2.Guid &&
                   recordFile1.FilePath == recordFile2.FilePath;
        }

        private void UpdateArchiveEvent(RecordingEvent obj, RecordingEvent obj2)
        {
            if (!EqualsArchiveEvent(obj, obj2))
                return;

            var archiveEvent1 = obj.Obj as MarshalArchiveEvent;
            if (archiveEvent1 == null) 
                return;

            var archiveEvent2 = obj2.Obj as MarshalArchiveEvent;
            if (archiveEvent2 == null) 
                return;

            archiveEvent1.StopTime = archiveEvent2.StopTime;

            // The source files are copied to a list before Clear, so the copy survives even when
            // both events share one collection, as when an item is updated from itself.
            var files = archiveEvent2.RecordFiles.ToList();
            archiveEvent1.RecordFiles.Clear();
            foreach (var r in files)
                archiveEvent1.RecordFiles.Add(r);
        }

        private void UpdateRecordFiles(RecordingEvent obj, RecordingEvent obj2)
        {
            if (!EqualsRecordFiles(obj, obj2))
                return;

            var recordFile1 = obj.Obj as MarshalRecordFile;
            if (recordFile1 == null)
                return;

            var recordFile2 = obj2.Obj as MarshalRecordFile;
            if (recordFile2 == null)
                return;

            recordFile1.EncodeMode = recordFile2.EncodeMode;
            recordFile1.AudioEncodeMode = recordFile2.AudioEncodeMode;
            recordFile1.Fps = recordFile2.Fps;
            recordFile1.StartRecord = recordFile2.StartRecord;
            recordFile1.StopRecord = recordFile2.StopRecord;
            recordFile1.FilePath = recordFile2.FilePath;
            recordFile1.Events = recordFile2.Events;
        }

        public int CompareTo(object obj)
        {
            var e = obj as RecordingEvent;
            if (e == null)
                return 1;

            // Ordinal comparison keeps items with the same key adjacent in sorted order,
            // independent of culture.
            if (Key != e.Key)
                return String.CompareOrdinal(Key, e.Key);

            // The order is AddOrUpdate, Remove.
            if (State != e.State)
            {
                if (State == RecordingEventState.AddOrUpdate && e.State == RecordingEventState.Remove)
                    return -1;

                // Remove against AddOrUpdate, and any other pair of different states, sorts after.
                return 1;
            }

            // The older item sorts first. Equal dates, as for an item compared with itself, give 0.
            if (CreateDate < e.CreateDate)
                return -1;

            return CreateDate > e.CreateDate ? 1 : 0;
        }
    }
}
