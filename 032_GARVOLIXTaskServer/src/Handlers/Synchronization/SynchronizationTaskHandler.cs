/*
 * Runs an upload synchronization against each requested server in turn and reports a per-server
 * outcome. Execute switches automatic sync off, runs SyncServer for each id, and switches it back
 * on in finally even if something throws. SyncServer looks the server up, builds an upload
 * orchestrator and subscribes both event handlers for the length of Synchronize. It then turns the
 * statistics into log text and a task description. The task, stopwatch and current server name are
 * fields because the event handlers need them.
 */
using GARVOLIX.MarshalObjects.Tasks;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Synchronization.Enums;
using GARVOLIX.Synchronization.SyncEventArgs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Synchronization
{
    /// <summary>
    /// Обработчик серверной задачи синхронизации
    /// </summary>
    public class SynchronizationTaskHandler : ServerTaskHandlerBase<SynchronizationTask>
    {
        private readonly IOrchestratorManager _synchronizationManager = IoCServiceServer.Instance.Get<IOrchestratorManager>();

        private SynchronizationTask _task;
        private Stopwatch _stopwatch;
        /// <summary>
        /// Имя обрабатываемого сервера
        /// </summary>
        private string _currentName;

        /// <summary>
        /// Производит синхронизацию
        /// </summary>
        public override void Execute(SynchronizationTask task)
        {
            _task = task;
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
            _task.SetProgressForLongTerm("StageStart");

            var autoSyncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();
            var result = new List<SynchronizationServerResult>();

            try
            {
                autoSyncManager.IsEnable = false;
                // Each id passes through both projections before the next id starts, so
                // _currentName is read right after SyncServer ran for that same id.
                result.AddRange(task.ServerIds.Select(serverId => new { serverId, isSuccess = SyncServer(serverId) }).Select(b => new SynchronizationServerResult(b.serverId, _currentName, b.isSuccess)));
            }
            finally
            {
                autoSyncManager.IsEnable = true;
            }
            // The result is set only after every server has been tried. SyncServer catches its own
            // exceptions, so one failing server does not stop the rest.
            _task.Result = new BpResultData<SynchronizationResult>(new SynchronizationResult(result));
            _task.SetProgressForLongTerm("StageEnd", _stopwatch.Elapsed, 0);
        }

        private bool SyncServer(string serverId)
        {
            try
            {
                _task.SetProgressForLongTerm("StageNextServer", _stopwatch.Elapsed, 0);
                var node = ServerHolder.Instance.GetServer(serverId);
                // A server missing from the holder is logged and counted as success, so only an
                // exception makes SyncServer return false.
                if (node == null)
                {
                    Logger.Debug(Resource.SynchronizationTaskHandler_ServerNotFoundServerHolder, serverId);
                    return true;
                }

                _currentName = node.ServiceDisplayName;
                Logger.Debug(Resource.SynchronizationTaskHandler_StartSynchronization, node.Address, serverId);

                var syncOrchestrator = _synchronizationManager.CreateSyncOrchestrator(serverId, SyncDirectionOrder.Upload);
                // Without an orchestrator nothing is synchronized, yet the server still counts as
                // success.
                if (syncOrchestrator != null)
                {
                    try
                    {
                        syncOrchestrator.SessionProgress += syncOrchestrator_SessionProgress;
                        syncOrchestrator.StateChanged += syncOrchestrator_StateChanged;
                        var stat = syncOrchestrator.Synchronize();
                        var info = string.Format(Resource.SynchronizationTaskHandler_ServerSynchronized, node.Address, serverId, stat.UploadChangesApplied, stat.UploadChangesFailed, stat.UploadChangesTotal);
                        Logger.Debug(info);
                        _task.SetTaskOperationDescription(info);
                    }
                    finally
                    {
                        // Handlers are detached in finally so the orchestrator stops calling into
                        // this handler even when Synchronize throws.
                        syncOrchestrator.SessionProgress -= syncOrchestrator_SessionProgress;
                        syncOrchestrator.StateChanged -= syncOrchestrator_StateChanged;
                    }
                }

                return true;
            }
            catch (System.Exception exception)
            {
                var error = string.Format(Resource.SynchronizationTaskHandler_ServerSyncError, serverId);
                Logger.Error(error);
                Logger.Error(exception.Message);
                Logger.Error(exception.StackTrace);
                // The error goes out both as progress and as the operation description, and the
                // method then falls through to return false.
                _task.SetProgressForLongTerm("StageNextTableError", _stopwatch.Elapsed, 0);
                _task.SetTaskOperationDescription(error);
            }
            return false;
        }

        /// <summary>
        /// Изменение состояния
        /// </summary>
        private void syncOrchestrator_StateChanged(object sender, SyncOrchestratorStateChangedEventArgs e)
        {
            Logger.Debug(Resource.SynchronizationTaskHandler_Stage, e.SyncStagedProgress);
        }

        /// <summary>
        /// Прогресс синхронизации
        /// </summary>
        private void syncOrchestrator_SessionProgress(object sender, SyncStagedProgressEventArgs e)
        {
            // Uses the _currentName that SyncServer set for the server being synchronized, and
            // reports progress as the current table index out of the table count.
            var temp = string.Format(Resource.SynchronizationTaskHandler_Server, _currentName, e.TableName, e.Statistics.Inserted, e.Statistics.Updated, e.Statistics.Deleted);
            Logger.Debug(temp);
            _task.SetTaskOperationDescription(temp);
            _task.SetProgressForProgressEnabled("StageNextTable", e.CurentTableIndex, e.TableCount, _stopwatch.Elapsed, 0);
        }
    }
}
