/*
 * Satellite-node folder strategy: StartAsync for a folder and channel only records the request and
 * its size in the injected folders holder, and every other operation is inherited from the base
 * strategy. Unlike the main-node variant it creates no timer, so the holder is drained by whatever
 * component reads that holder.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.SatelliteNode
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;

    internal class ArchiveCleanerCashForFolderStrategy : ArchiveCleanerAbstractStrategy
    {
        #region Private fields

        private readonly IArchiveCleanerFoldersHolder _archiveCleanerFoldersHolder;

        #endregion

        #region Constructor and destructor

        public ArchiveCleanerCashForFolderStrategy(
            IArchiveSettingsImp archiveSettingsImp,
            IArchiveCleanerFileQueueManager archiveFileQueueManager,
            IArchiveCleanerDirectoryHelper archiveDirectoryHelper,
            IArchiveCleanerFoldersHolder archiveCleanerFoldersHolder,
            IArchiveCleanerQueueManagment archiveCleanerQueueManagment)
            : base(archiveSettingsImp, archiveFileQueueManager, archiveDirectoryHelper)
        {
            _archiveCleanerFoldersHolder = archiveCleanerFoldersHolder;
        }

        #endregion

        /// <summary>
        /// Records the request without cleaning anything; the folder's Guid and path are copied
        /// into the new entry together with the channel and size.
        /// </summary>
        public override void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, long size)
        {
            _archiveCleanerFoldersHolder.AddOrUpdate(new MarshalArchiveCleanerFolder(recordFolder.Guid, recordFolder.Path, channelGuid, size), channelGuid, size);
        }
    }
}
