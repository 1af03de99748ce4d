/*
 * Holds a MarshalRecordFile together with a counter; both have private setters, so after
 * construction the only change possible is raising the count by one.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders
{
    internal class ArchiveCleanerFile: IArchiveCleanerFile
    {
        private MarshalRecordFile recordFile;
        /// <summary>
        /// Stays zero when the single-argument constructor is used.
        /// </summary>
        private int count;

        public ArchiveCleanerFile(MarshalRecordFile recordFile)
        {
            RecordFile = recordFile;
        }

        /// <summary>
        /// Chains to the first constructor, so RecordFile is set before Count.
        /// </summary>
        public ArchiveCleanerFile(MarshalRecordFile recordFile, int count):this(recordFile)
        {
            Count = count;
        }

        public MarshalRecordFile RecordFile
        {
            get => recordFile;
            private set => recordFile = value;
        }
        public int Count
        {
            get => count;
            private set => count = value;
        }

        /// <summary>
        /// Adds one to the count each call, starting from its constructor value.
        /// </summary>
        public void IncrementCount()
        {
            Count++;
        }
    }
}
