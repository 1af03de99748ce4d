/*
 * Satellite-node file queue manager that deletes nothing and only collects file paths into a
 * static bag shared by all instances. Sync and async overloads behave the same, taking a path or a
 * record file's FilePath, and DequeueAll hands back and removes everything collected so far.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.SatelliteNode
{
    using System.Collections.Concurrent;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
    using System.Collections.Generic;

    internal class ArchiveCleanerCashFileQueueManager : RecordingObject, IArchiveCleanerFileQueueManager
    {
        #region Static fields and constants

        /// <summary>
        /// Static, so every instance adds to and drains the same set of paths; ConcurrentBag keeps
        /// no order and allows duplicates.
        /// </summary>
        private static readonly ConcurrentBag<string> Files = new ConcurrentBag<string>();

        #endregion

        #region Constructor and destructor

        public ArchiveCleanerCashFileQueueManager()
        {
        }
        #endregion

        public void StartSync(MarshalRecordFile file)
        {
            Files.Add(file.FilePath);
        }

        public void StartAsync(MarshalRecordFile file)
        {
            Files.Add(file.FilePath);
        }

        public void StartSync(string file)
        {
            Files.Add(file);
        }

        public void StartAsync(string file)
        {
            Files.Add(file);
        }

        /// <summary>
        /// Loops until the bag reports empty, so paths added while the loop runs are returned in
        /// the same batch; the result is in no defined order.
        /// </summary>
        public List<string> DequeueAll()
        {
            var result = new List<string>();
            while (Files.Count > 0)
            {
                string val;

                Files.TryTake(out val);
                result.Add(val);
            }

            return result;
        }

        protected override void DisposeObject()
        {
            // The queued paths live in the static bag shared by every instance and are drained by
            // DequeueAll, so an instance holds nothing of its own to release.
        }
    }
}
