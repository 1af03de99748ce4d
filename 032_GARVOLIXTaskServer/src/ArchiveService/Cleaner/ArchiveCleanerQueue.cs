/*
 * A process-wide, duplicate-free list of files waiting for database cleanup, reached through
 * Instance since the constructor is protected. Enqueue appends only when no equal entry exists,
 * and Remove deletes the first equal node; equality is whatever IArchiveCleanerFile defines. Files
 * returns the live list without taking the lock.
 */
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal class ArchiveCleanerQueue: IArchiveCleanerQueue
    {
        private readonly object _lockObject = new object();
        private static readonly LinkedList<IArchiveCleanerFile> _list = new LinkedList<IArchiveCleanerFile>();
        public static readonly ArchiveCleanerQueue Instance = new ArchiveCleanerQueue();

        protected ArchiveCleanerQueue() { }

        public IEnumerable<IArchiveCleanerFile> Files
        {
            // The live list is handed out, so callers that enqueue or remove while iterating must
            // copy it first, as the queue manager does.
            get { return _list; }
        }

        public void Enqueue(IArchiveCleanerFile file)
        {
            lock (_lockObject)
            {
                // Duplicates are rejected, so re-enqueuing an already queued file leaves a single
                // entry.
                if (!_list.Contains(file))
                    _list.AddLast(file);
            }
        }

        public void Remove(IArchiveCleanerFile file)
        {
            lock (_lockObject)
            {
                var node = _list.Find(file);

                if (node != null)
                    _list.Remove(node);
            }
        }
    }
}
