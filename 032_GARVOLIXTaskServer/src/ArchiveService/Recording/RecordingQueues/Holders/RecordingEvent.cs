/*
 * Wraps one archive object waiting in the recording queue, together with its queue state, a try
 * count and a first-save flag that the queue holder reads and updates.
 */
using System;

using MarshalObject=GARVOLIX.MarshalObjects.Marshal.MarshalObject;

using MarshalArchive=GARVOLIX.MarshalObjects.Marshal.Archive;


namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Holders
{
    [Serializable]
    internal class RecordingEvent<T> where T : MarshalObject
    {
        public T Value { get; private set; }
        
        public RecordingEventState State { get; private set; }

        /// <summary>
        /// Starts at countTrySave, which is 0 by default, and is raised only by IncrementCount.
        /// </summary>
        public int Count { get; private set; } 

        /// <summary>
        /// Publicly settable, because the holder copies it from an old wrapper to the one that
        /// replaces it.
        /// </summary>
        public bool IsFirstSave { get; set; }

        public void IncrementCount()
        {
            Count++;
        }

        public RecordingEvent(T value,RecordingEventState state,int countTrySave=0)
        {
            this.Value = value;
            this.State = state;
            this.Count = countTrySave;
        }

        /// <summary>
        /// The hash comes from the wrapped value. Equals is not overridden, so equality stays by
        /// reference.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
