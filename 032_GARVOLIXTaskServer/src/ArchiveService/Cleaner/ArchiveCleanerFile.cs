/*
 * Pairs an archive record file with a usage count: the count starts at zero or at a given value,
 * and afterwards it changes only through IncrementCount, because both properties have private
 * setters.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    class ArchiveCleanerFile : IArchiveCleanerFile
    {
        /// <summary>
        /// Count keeps its default of zero here.
        /// </summary>
        public ArchiveCleanerFile(MarshalRecordFile recordFile)
        {
            this.RecordFile = recordFile;
        }

        /// <summary>
        /// Runs the single-argument constructor first, so RecordFile is set before Count.
        /// </summary>
        public ArchiveCleanerFile(MarshalRecordFile recordFile, int count)
            : this(recordFile)
        {
            this.Count = count;
        }

        public void IncrementCount()
        {
            Count = Count + 1;
        }

        /// <summary>
        /// File of archive record
        /// </summary>
        public MarshalRecordFile RecordFile { 
            get; 
            private set;
        }

        /// <summary>
        /// Count of used
        /// </summary>
        public int Count { 
            get; 
            private set;
        }
    }
}
