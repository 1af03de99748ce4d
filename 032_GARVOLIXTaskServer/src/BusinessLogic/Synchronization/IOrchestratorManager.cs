/*
 * Exposes a Firebird sync schema and a sync logger. It creates a sync orchestrator for a server id
 * and direction order, optionally syncing as objects, and reports whether a table can be
 * synchronized.
 */
using GARVOLIX.Synchronization.Enums;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.SyncOrchestrators;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public interface IOrchestratorManager
    {
        FirebirdSyncSchema SyncSchema { get; }

        ISyncLogger Logger { get; }

        ISyncOrchestrator CreateSyncOrchestrator(string serverId, SyncDirectionOrder syncDirectionOrder,
            bool syncAsObjects = false);

        bool CanSynchronization(string tableName);
    }
}
