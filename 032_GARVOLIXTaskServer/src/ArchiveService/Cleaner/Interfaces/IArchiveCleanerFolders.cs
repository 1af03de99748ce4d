/*
 * Declares a folder collection where folders are added or updated with a channel GUID and a size,
 * then dequeued one at a time or all together.
 */
using System.Collections.Generic;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.ArchiveCleanerQueues;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
    public interface IArchiveCleanerFolders
    {
        void AddOrUpdate(ArchiveCleanerFolder folder, System.Guid channelGuid, long size);
        List<ArchiveCleanerFolder> DequeueAll();
        ArchiveCleanerFolder Dequeue();
    }
}
