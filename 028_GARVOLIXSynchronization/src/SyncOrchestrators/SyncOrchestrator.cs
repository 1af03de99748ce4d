using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.Synchronization.Enums;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.SyncEventArgs;

namespace GARVOLIX.Synchronization.SyncOrchestrators
{
    /// <summary>
    /// Runs one synchronization session over both providers: both sessions are begun, the tables
    /// are passed one by one in the order of the table collection (parents before their children),
    /// and both sessions are ended, committed on success and rolled back on error or cancel. The
    /// direction of each table's changes is left to the subclass.
    /// </summary>
    public abstract class SyncOrchestrator : ISyncOrchestrator
    {
        #region fields

        protected readonly SyncTableCollection _syncTables;
        protected readonly ISyncLogger _logger;
        private volatile bool _isCanceled;

        #endregion

        #region constructor

        protected SyncOrchestrator(SyncProvider localProvider, ISyncProviderProxy remoteProvider,
            SyncTableCollection syncTables, ISyncLogger logger)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(localProvider, "localProvider is null");
            ExceptionHelper.ThrowIfArgumentIsNull(remoteProvider, "remoteProvider is null");
            ExceptionHelper.ThrowIfArgumentIsNull(syncTables, "syncTables is null");
            ExceptionHelper.ThrowIfArgumentIsNull(logger, "logger is null");
            LocalProvider = localProvider;
            RemoteProvider = remoteProvider;
            _syncTables = syncTables;
            _logger = logger;
        }

        #endregion

        #region ISyncOrchestrator

        public SyncProvider LocalProvider { get; private set; }

        public ISyncProviderProxy RemoteProvider { get; private set; }

        public event EventHandler<SyncStagedProgressEventArgs> SessionProgress;

        public event EventHandler<SyncOrchestratorStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Synchronizes every table of the collection, whole.
        /// </summary>
        public SyncOperationStatistics Synchronize()
        {
            return Synchronize(_syncTables.Select(table => table.TableName).ToList(), null);
        }

        /// <summary>
        /// Synchronizes one object of one table; the session is an object session.
        /// </summary>
        public SyncOperationStatistics Synchronize(string tableName, Guid objectGuid)
        {
            return Synchronize(new List<string> { tableName }, objectGuid);
        }

        /// <summary>
        /// Stops before the next table; the session is then rolled back on both sides.
        /// </summary>
        public void Cancel()
        {
            _isCanceled = true;
        }

        #endregion

        #region abstract methods

        /// <summary>
        /// Moves the changes of one table, or of one object in it, from the source side to the
        /// applying side, and counts them in the operation statistics.
        /// </summary>
        protected abstract ApplyChangesStatistics SynchronizeTable(Guid syncGuid, string tableName, Guid? objectGuid,
            SyncOperationStatistics statistics);

        /// <summary>
        /// Ends both sessions after the last table, the applying side first: committed, or rolled
        /// back when the synchronization was canceled.
        /// </summary>
        protected abstract void EndSessions(Guid syncGuid, bool isRollback, bool isWholeDatabase);

        #endregion

        #region private methods

        private SyncOperationStatistics Synchronize(IList<string> tableNames, Guid? objectGuid)
        {
            _isCanceled = false;
            var statistics = new SyncOperationStatistics { SyncStartTime = DateTime.Now };
            OnStateChanged(SyncStagedProgress.Started);

            var syncSessionContext = new SyncSessionContext(objectGuid.HasValue);
            var syncGuid = Guid.Empty;
            try
            {
                syncGuid = RemoteProvider.BeginSession(syncSessionContext);
                LocalProvider.BeginSession(syncSessionContext);

                for (var i = 0; i < tableNames.Count && !_isCanceled; i++)
                {
                    _logger.Debug(Resource.SyncOrchestrator_GetTableChanges, tableNames[i], objectGuid.HasValue);
                    var applyChangesStatistics = SynchronizeTable(syncGuid, tableNames[i], objectGuid, statistics);
                    _logger.Debug(Resource.SyncOrchestrator_ApplyStatistics, tableNames[i],
                        applyChangesStatistics.Deleted, applyChangesStatistics.Updated, applyChangesStatistics.Inserted);
                    OnSessionProgress(new SyncStagedProgressEventArgs(tableNames[i], applyChangesStatistics, i + 1, tableNames.Count));
                }

                EndSessions(syncGuid, _isCanceled, !objectGuid.HasValue);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                _logger.Error(exception.StackTrace);
                if (syncGuid != Guid.Empty)
                {
                    RollbackSessions(syncGuid);
                }
                OnStateChanged(SyncStagedProgress.Error);
                throw;
            }

            statistics.SyncEndTime = DateTime.Now;
            OnStateChanged(SyncStagedProgress.Stopped);
            return statistics;
        }

        /// <summary>
        /// Rolls both sessions back after an error, each on its own: an error in doing so is
        /// logged, so the first error is the one that reaches the caller.
        /// </summary>
        private void RollbackSessions(Guid syncGuid)
        {
            RollbackSession(() => RemoteProvider.EndSession(syncGuid, true, false));
            RollbackSession(() => LocalProvider.EndSession(true));
        }

        private void RollbackSession(Action endSession)
        {
            try
            {
                endSession();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                _logger.Error(exception.StackTrace);
            }
        }

        private void OnSessionProgress(SyncStagedProgressEventArgs e)
        {
            var handler = SessionProgress;
            if (handler != null)
                handler(this, e);
        }

        private void OnStateChanged(SyncStagedProgress syncStagedProgress)
        {
            var handler = StateChanged;
            if (handler != null)
                handler(this, new SyncOrchestratorStateChangedEventArgs(syncStagedProgress));
        }

        #endregion
    }
}
