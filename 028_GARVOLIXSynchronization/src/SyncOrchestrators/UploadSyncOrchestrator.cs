using System;

using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;

namespace GARVOLIX.Synchronization.SyncOrchestrators
{
    /// <summary>
    /// Sends the local changes to the remote server: the local provider is read, the remote one
    /// applies.
    /// </summary>
    public class UploadSyncOrchestrator : SyncOrchestrator
    {
        public UploadSyncOrchestrator(SyncProvider localProvider, ISyncProviderProxy remoteProvider,
            SyncTableCollection syncTables, ISyncLogger logger)
            : base(localProvider, remoteProvider, syncTables, logger)
        {
        }

        protected override ApplyChangesStatistics SynchronizeTable(Guid syncGuid, string tableName, Guid? objectGuid,
            SyncOperationStatistics statistics)
        {
            ChangeBatch changeBatch = LocalProvider.GetChanges(tableName, objectGuid);
            var applyChangesStatistics = RemoteProvider.ApplyChanges(syncGuid, changeBatch);

            var applied = applyChangesStatistics.Inserted + applyChangesStatistics.Updated + applyChangesStatistics.Deleted;
            statistics.UploadChangesApplied += applied;
            statistics.UploadChangesTotal += applied;
            return applyChangesStatistics;
        }

        /// <summary>
        /// The remote server applied the changes, so its session ends first. After a committed
        /// upload of whole tables it restarts to work with the new configuration.
        /// </summary>
        protected override void EndSessions(Guid syncGuid, bool isRollback, bool isWholeDatabase)
        {
            RemoteProvider.EndSession(syncGuid, isRollback, !isRollback && isWholeDatabase);
            LocalProvider.EndSession(isRollback);
        }
    }
}
