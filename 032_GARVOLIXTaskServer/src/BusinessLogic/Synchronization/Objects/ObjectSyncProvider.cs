using System;
using System.Transactions;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.TaskServer.Core.Trx;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Objects
{
    /// <summary>
    /// Provider for object tables synchronization.
    /// </summary>
    public class ObjectSyncProvider : SyncProvider
    {
        /// <summary>
        /// Storage manager is checked for null and kept, but no method shown here uses it.
        /// </summary>
        protected readonly IStorageManager _storageManager;
        protected readonly SyncDatabaseProvider _databaseProvider;
        protected readonly FirebirdSyncSchema _syncSchema;
        protected readonly ISyncLogger _logger;

        /// <summary>
        /// Sync provider ctor.
        /// </summary>
        /// <param name="storageManager">Component which manages synchronization storage.</param>
        /// <param name="databaseProvider">Provider of the synchronized database.</param>
        /// <param name="syncSchema">Synchronization schema.</param>
        /// <param name="logger">Component which is used for logging.</param>
        public ObjectSyncProvider(IStorageManager storageManager,
                                  SyncDatabaseProvider databaseProvider,
                                  FirebirdSyncSchema syncSchema,
                                  ISyncLogger logger)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(storageManager, "storageManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(databaseProvider, "databaseProvider is null");
            ExceptionHelper.ThrowIfArgumentIsNull(syncSchema, "syncSchema is null");
            ExceptionHelper.ThrowIfArgumentIsNull(logger, "logger is null");
            _storageManager = storageManager;
            _databaseProvider = databaseProvider;
            _syncSchema = syncSchema;
            _logger = logger;
        }

        /// <summary>
        /// Opens a session on the database provider; it must be paired with EndSession. The session is opened
        /// outside the caller's ambient transaction (the auto sync's), as the manual sync opens its own: its
        /// connection would enlist in it, and the session's own transaction could not be opened beside it.
        /// </summary>
        public override void BeginSession(SyncSessionContext syncSessionContext)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                _databaseProvider.BeginSession(syncSessionContext);
            }
        }

        /// <summary>
        /// Only single-object export is supported: a call without objectGuid throws
        /// NotImplementedException instead of returning the whole table.
        /// </summary>
        public override ChangeBatch GetChanges(string tableName, Guid? objectGuid = null)
        {
            if (!objectGuid.HasValue)
            {
                throw new NotImplementedException();
            }

            var recordStrategy = new SyncObjectRecordStrategy(_databaseProvider, _logger);
            // objectGuid has a value here, so ToString yields the GUID text, which the strategy
            // parses back with Guid.Parse.
            return recordStrategy.GetChanges(tableName, objectGuid.ToString());
        }

        /// <summary>
        /// Applies one batch inside a read-uncommitted transaction and returns the inserted,
        /// updated and deleted counts from the strategy.
        /// </summary>
        public override ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch)
        {
            var statistic = new ApplyChangesStatistics();

            var transaction = new Tx();
            transaction.RequiredReadUncommitted(() =>
            {
                // The cast yields null for any other batch type, so the next check throws for
                // batches that are not ChangeObjectRecordBatch.
                var singleChangesBatch = changeBatch as ChangeObjectRecordBatch;
                ExceptionHelper.ThrowIfArgumentIsNull(singleChangesBatch);

                var recordStrategy = new SyncObjectRecordStrategy(_databaseProvider, _logger);
                statistic = recordStrategy.ApplyChanges(singleChangesBatch);
            });

            // If the delegate throws, the exception leaves this method and no statistics are
            // returned.
            return statistic;
        }

        /// <summary>
        /// isRollback is passed to the database provider, which decides whether the session work is
        /// kept or discarded.
        /// </summary>
        public override void EndSession(bool isRollback)
        {
            _databaseProvider.EndSession(isRollback);
        }
    }
}
