/*
 * Keeps an ordered, duplicate-free queue of archive cleaner files, guarded by a lock per instance.
 * Enqueue appends only files not already present, Remove deletes the first matching entry, and
 * Dispose empties the list.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

    internal class ArchiveCleanerFileQueueHolder : IArchiveCleanerFileQueueHolder, IDisposable
    {
        /// <summary>
        /// Each instance has its own list and lock object, so disposing one instance leaves the
        /// files queued in the others.
        /// </summary>
        private readonly LinkedList<IArchiveCleanerFile> _list = new LinkedList<IArchiveCleanerFile>();

        private readonly object _lockObject = new object();

        /// <summary>
        /// Returns the live list, not a copy, and reads it without the lock, so enumerating it must
        /// not overlap Enqueue or Remove.
        /// </summary>
        public IEnumerable<IArchiveCleanerFile> Files
        {
            get { return _list; }
        }

        public void Enqueue(IArchiveCleanerFile file)
        {
            lock (_lockObject)
            {
                // Contains is a linear scan using Equals, so a file already queued is ignored and
                // keeps its original position.
                if (!_list.Contains(file))
                {
                    _list.AddLast(file);
                }
            }
        }

        public void Remove(IArchiveCleanerFile file)
        {
            lock (_lockObject)
            {
                // Find returns null for a file that is not queued, so removing an absent file does
                // nothing.
                var node = _list.Find(file);

                if (node != null)
                {
                    _list.Remove(node);
                }
            }
        }

        public void Dispose()
        {
            lock (_lockObject)
            {
                _list.Clear();
            }
        }
    }
}
