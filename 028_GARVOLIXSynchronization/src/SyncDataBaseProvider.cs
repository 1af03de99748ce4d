/*
 * Runs a database-backed sync session. BeginSession opens a fresh connection and applies the
 * schema preparation in a short transaction of its own. It then starts the session transaction
 * that every later call shares. GetChanges and ApplyChanges each build a new strategy over that
 * connection and transaction, using the single-record strategy for one object and the whole-table
 * strategy otherwise. EndSession commits or rolls back, restores the schema in another transaction
 * and releases both. When the session context marks objects, every schema step is skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using GARVOLIX.Synchronization.SyncSchemes;
using GARVOLIX.Synchronization.SyncStrategy;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Helpers;

namespace GARVOLIX.Synchronization
{
    public abstract class SyncDatabaseProvider : SyncProvider, IDisposable
    {
        #region fileds
        protected readonly SyncSchema _syncSchema;
        protected readonly ISyncLogger _logger;
        /// <summary>
        /// Replaced by a new connection in BeginSession and set to null by Dispose; CommitDatabase
        /// opens a new one when it finds null here.
        /// </summary>
        protected IDbConnection _connection;
        /// <summary>
        /// The session transaction that every strategy built in GetChanges and ApplyChanges shares;
        /// null before BeginSession and after Dispose.
        /// </summary>
        protected IDbTransaction _transaction;
        /// <summary>
        /// Copied from the session context in BeginSession; when true, PrepareDatabase,
        /// PrepareTempData, PrepareCommitDatabase and CommitDatabase return at once.
        /// </summary>
        private bool _isObjects;

        #endregion

        #region constructor

        /// <summary>
        /// All three arguments are checked for null here; the connection is held only until
        /// BeginSession replaces it.
        /// </summary>
        protected SyncDatabaseProvider(IDbConnection connection, SyncSchema syncSchema, ISyncLogger logger)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(connection, "connection is null");
            ExceptionHelper.ThrowIfArgumentIsNull(syncSchema, "syncSchema is null");
            ExceptionHelper.ThrowIfArgumentIsNull(logger, "logger is null");
            _connection = connection;
            _syncSchema = syncSchema;
            _logger = logger;
        }

        #endregion

        #region

        /// <summary>
        /// Called by BeginSession and by CommitDatabase, and both open the returned connection
        /// themselves.
        /// </summary>
        public abstract IDbConnection CreateConnection();

        public abstract IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null);

        public abstract IDataParameter CreateParameter(string parameterName, object value);

        public abstract IDbDataAdapter CreateDbDataAdapter(IDbCommand command);
        #endregion

        #region abstract internal methods
        /// <summary>
        /// The strategy removes items from and adds items to the returned list.
        /// </summary>
        public abstract List<string> SelectPrimaryColumnsByTables(string table);

        /// <summary>
        /// Relations in which the table is the parent; the strategy deletes the matching rows of
        /// each ChildTable, by ChildColumn, before the parent row.
        /// </summary>
        public abstract IEnumerable<SyncSchemeDataRelation> GetChildSyncSchemeDataRelation(string table);

        public abstract IEnumerable<SyncSchemeDataRelation> GetParentSyncSchemeDataRelation(string table);

        #endregion

        public override void BeginSession(SyncSessionContext syncSessionContext)
        {
            _logger.Debug(Resource.SyncDatabaseProvider_BeginSession);
            _isObjects = syncSessionContext.IsObjects;
            // Opens a new connection instead of using the one given to the constructor.
            _connection = CreateConnection();
            _connection.Open();
            // Schema changes run and commit in their own transaction before the session
            // transaction starts, so the session works on the altered tables.
            PrepareDatabase();
            _transaction = _connection.BeginTransaction();
            // Fills the temporary GUID columns inside the session transaction, so a rollback
            // undoes this too.
            PrepareTempData();
        }

        public override ChangeBatch GetChanges(string tableName, Guid? objectGuid = null)
        {
            // With an object GUID, only that record is read and the GUID is passed on as a string;
            // without one, the whole table is read.
            if(objectGuid.HasValue)
            {
                var syncRecordStrategy = new SyncRecordStrategy(this, _transaction, _connection, _syncSchema, _logger);
                return syncRecordStrategy.GetChanges(tableName, objectGuid.ToString());
            }
            var syncDataBaseStrategy = new SyncDataBaseStrategy(this, _transaction, _connection, _syncSchema, _logger);
            return syncDataBaseStrategy.GetChanges(tableName, null);
        }

        public override ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch)
        {
            try
            {
                // A row batch goes to the record strategy; any other batch is cast with as to
                // ChangeTableBatch, which yields null for other types, and goes to the whole-table
                // strategy.
                var tableRow = changeBatch as ChangeTableRowBatch;
                if(tableRow != null)
                {
                    var syncRecordStrategy = new SyncRecordStrategy(this, _transaction, _connection, _syncSchema, _logger);
                    return syncRecordStrategy.ApplyChanges(tableRow);
                }
                var tableData = changeBatch as ChangeTableBatch;
                var syncDataBaseStrategy = new SyncDataBaseStrategy(this, _transaction, _connection, _syncSchema, _logger);
                return syncDataBaseStrategy.ApplyChanges(tableData);
            }
            catch
            {
                // On failure the transaction and connection are released before rethrowing; a
                // later EndSession then skips commit and rollback because the transaction is null,
                // and CommitDatabase opens a new connection.
                Dispose();
                throw;
            }
        }

        public override void EndSession(bool isRollback)
        {
            _logger.Debug(Resource.SyncDatabaseProvider_EndSessionStart);
            if (_transaction != null)
            {
                if(isRollback)
                {
                    _transaction.Rollback();
                }
                else
                {
                    // Remaps the channel ids from the saved GUIDs before the commit, so one
                    // transaction holds both the applied changes and the remapping.
                    PrepareCommitDatabase();
                    _transaction.Commit();
                }
            }
            // Runs after a rollback as well, so the temporary columns are dropped and the channel
            // foreign keys re-added either way.
            CommitDatabase();
            Dispose();
            _logger.Debug(Resource.SyncDatabaseProvider_EndSessionEnd, isRollback);
        }

        private void PrepareDatabase()
        {
            if (_isObjects)
            {
                return;
            }

            // A separate transaction, committed before BeginSession starts the session
            // transaction.
            using (var transaction = _connection.BeginTransaction())
            {
                var insideProvider = new SyncDataBaseStrategy(
                    this,
                    transaction,
                    _connection,
                    _syncSchema, _logger
                    );
                try
                {
                    insideProvider.PrepareDatabase();
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // On failure the strategy's CommitDatabase steps run on this same transaction
                    // before it is rolled back and the exception rethrown.
                    insideProvider.CommitDatabase();
                    transaction.Rollback();
                    throw;
                }
            }
        }


        private void PrepareTempData()
        {
            if (_isObjects)
            {
                return;
            }
            var syncDataBaseStrategy = new SyncDataBaseStrategy(this, _transaction, _connection, _syncSchema, _logger);
            try
            {
                syncDataBaseStrategy.PrepareTempData();
            }
            catch (Exception)
            {
                // On failure the channel remapping runs on the session transaction before the
                // exception is rethrown.
                syncDataBaseStrategy.PrepareCommitDatabase(); 
                throw;
            }
        }

        private void PrepareCommitDatabase()
        {
            if (_isObjects)
            {
                return;
            }
            var syncDataBaseStrategy = new SyncDataBaseStrategy(this, _transaction, _connection, _syncSchema, _logger);
            syncDataBaseStrategy.PrepareCommitDatabase();
        }

        private void CommitDatabase()
        {
            if (_isObjects)
            {
                return;
            }

            // The connection is null here when ApplyChanges has already disposed it after an
            // error.
            if (_connection == null)
            {
                _connection = CreateConnection();
                _connection.Open();
            }

            // Uses its own transaction with ReadUncommitted isolation, begun after the session
            // transaction has been committed or rolled back.
            using (var transaction = _connection.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                var insideProvider = new SyncDataBaseStrategy(
                    this,
                    transaction,
                    _connection,
                    _syncSchema, _logger
                    );
                try
                {
                    insideProvider.CommitDatabase();
                    transaction.Commit();
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        #region Implementation IDisposable

        public void Dispose()
        {
            // The transaction is released before its connection; both fields are set to null, so a
            // second call does nothing.
            if (_transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
        #endregion
    }
}
