/*
 * Declares a cleaner file queue whose contents can be enumerated, appended to with Enqueue, and
 * removed per file.
 */
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
    internal interface IArchiveCleanerQueue
    {
        IEnumerable<IArchiveCleanerFile> Files { get; }

        void Enqueue(IArchiveCleanerFile file);
        void Remove(IArchiveCleanerFile file);
    }
}
