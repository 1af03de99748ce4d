/*
 * Declares paired Sync and Async entry points that take the same three arguments: a
 * MarshalRecordFolder, a channel GUID and a size.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
    internal interface IArchiveCleanerFoldersManagment
    {
        void StartSync(MarshalRecordFolder recordFolder, System.Guid channelGuid, long size);
        void StartAsync(MarshalRecordFolder recordFolder, System.Guid channelGuid, long size);
    }
}
