using System;

using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;

namespace GARVOLIX.Synchronization.SyncOrchestrators
{
    /// <summary>
    /// Takes the remote server's changes into the local database: the remote provider is read,
    /// the local one applies.
    /// </summary>
    public class DownloadSyncOrchestrator : SyncOrchestrator
    {
        public DownloadSyncOrchestrator(SyncProvider localProvider, ISyncProviderProxy remoteProvider,
            SyncTableCollection syncTables, ISyncLogger logger)
            : base(localProvider, remoteProvider, syncTables, logger)
        {
        }

        protected override ApplyChangesStatistics SynchronizeTable(Guid syncGuid, string tableName, Guid? objectGuid,
            SyncOperationStatistics statistics)
        {
            ChangeBatch changeBatch = RemoteProvider.GetChanges(syncGuid, new RequestChangeBatch(tableName, objectGuid));
            var applyChangesStatistics = LocalProvider.ApplyChanges(changeBatch);

            var applied = applyChangesStatistics.Inserted + applyChangesStatistics.Updated + applyChangesStatistics.Deleted;
            statistics.DownloadChangesApplied += applied;
            statistics.DownloadChangesTotal += applied;
            return applyChangesStatistics;
        }

        /// <summary>
        /// The local database applied the changes, so its session ends first; the remote server
        /// only read and is not restarted.
        /// </summary>
        protected override void EndSessions(Guid syncGuid, bool isRollback, bool isWholeDatabase)
        {
            LocalProvider.EndSession(isRollback);
            RemoteProvider.EndSession(syncGuid, isRollback, false);
        }
    }
}
