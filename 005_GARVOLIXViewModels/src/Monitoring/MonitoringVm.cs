/*
 * Builds the task monitoring screen: once a second a recurring job collects client and server
 * tasks into one list of TaskInfo rows and passes that same list to the export, record, translator
 * and common task tabs. Rows come from the task database (once after each reset of a load flag),
 * from the client dispatcher's executing tracked tasks, and from the server status cache, whose
 * entries replace earlier rows with the same id. The refresh runs while the view is visible and
 * stops on the sync results tab, and a node becoming active pauses it for three seconds and forces
 * a new database load. Dispose detaches the event subscription, the timer and the static cache
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Monitoring.Tabs;
using GARVOLIX.ViewModels.Monitoring.Tabs.Sync;

namespace GARVOLIX.ViewModels.Monitoring
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
    public class MonitoringVm : TabMain, IMonitoringVm, IDisposable, IEventConsumer
    {
        /// <summary>
        /// Calls UpdateDispatcher every second once started; it is started and stopped by
        /// visibility, tab selection and node events.
        /// </summary>
        private readonly RecurrentTask _recurrentTask;

        /// <summary>
        /// Set after the first database read so later refreshes skip the database; cleared when the
        /// view is hidden or a server node becomes active, which makes the next refresh read it
        /// again.
        /// </summary>
        private bool _isLoadFormDatabase;
        private bool _isVisible;
        private DelegateCommand<TaskInfo> _abortCommand;
        private DelegateCommand _abortAllCommand;
        private int _selectedIndex;
        /// <summary>
        /// Held so Dispose can end the subscription that delivers events to ConsumeEvent.
        /// </summary>
        private readonly EventSubscription _eventSubscription;
        public MonitoringVm(ICommonTasksVm commonTasksVm, IRecordTasksVm recordTasksVm, ITranslatorTasksVm
            translatorTasksVm, IExportTasksVm exportTasksVm, ISyncResultServerListVm syncResultServerListVm)
        {
            _eventSubscription = EventProducer.Instance.Subscribe(this);

            AllCommonTasks = commonTasksVm;
            AllRecordTasks = recordTasksVm;
            AllTranslatorTasks = translatorTasksVm;
            AllExportTasks = exportTasksVm;

            SyncResultServerListVm = syncResultServerListVm;

            TaskStatusCache.Instance.TasksRemovedFromDb += TaskStatusCache_TasksRemovedFromDb;

            // Fills the tabs once right away, which needs the four tab properties assigned above;
            // the recurring task then repeats this each second.
            UpdateDispatcher();

            _recurrentTask = new RecurrentTask(TimeSpan.FromSeconds(1), UpdateDispatcher, "update dispatcher task", true);
            // Starts on the export tab's header, which is index 0 in SwitchTabPage.
            SwitchTabPage(0);
        }

        private void TaskStatusCache_TasksRemovedFromDb(object sender, TaskStatusCache.TasksRemovedFromDbEventArgs e)
        {
            // Keeps the export tab from listing tasks the cache reports as deleted from the
            // database.
            AllExportTasks.RemoveTasksFromSource(e.RemovedTasks);
        }

        private void Abort(TaskInfo task)
        {
            TaskDispatcher.Instance.AbortTask(task.Guid);
        }

        private void AbortAll()
        {
            AllCommonTasks.AbortAll();
        }

        private void UpdateDispatcher()
        {
            // The same collection instance goes to all four tabs. An exception ends this tick at
            // the point where it is thrown, so tabs not yet updated keep their previous rows until
            // the next tick.
            try
            {
                var source = ConvertToTaskInfos();
                AllCommonTasks.UpdateTasks(source);
                AllRecordTasks.UpdateTasks(source);
                AllTranslatorTasks.UpdateTasks(source);
                AllExportTasks.UpdateTasks(source);
            }
            catch
            {
                // ignored
            }
        }

        private ObservableCollection<TaskInfo> ConvertToTaskInfos()
        {
            var taskInfos = new ObservableCollection<TaskInfo>();
            // Without a ClientTaskDispatcher there is nothing to list, so an empty collection is
            // returned.
            var clientTaskDispatcher = TaskDispatcher.Instance as ClientTaskDispatcher;
            if (clientTaskDispatcher == null)
            {
                return taskInfos;
            }

            // Yields rows only on the first call after the load flag is cleared; on other calls it
            // is empty.
            IEnumerable<TaskInfo> clientExportTaskInfos = GetFromDatabase(clientTaskDispatcher);
            foreach (var taskInfo in clientExportTaskInfos)
            {
                taskInfos.Add(taskInfo);
            }

            // Locally executing tracked tasks get an empty server name.
            foreach (var task in clientTaskDispatcher.GetExecutingTrackedTasks())
            {
                taskInfos.Add(CreateTaskInfo(task, string.Empty));
            }

            // The cache is keyed by server id, and each value holds that server's tasks; ToList
            // takes a snapshot before iterating.
            var bizTasks = TaskStatusCache.Instance.GetCache();
            var clientExportTasks = ((ClientTaskDispatcher)TaskDispatcher.Instance).OfType<ClientExportServerTask>().ToList();

            foreach (var bizTask in bizTasks.ToList())
            {
                foreach (var task in bizTask.Value.Values)
                {
                    // Untracked server tasks are not shown.
                    if(!task.TrackMode.HasTrack())
                        continue;

                    // A row already added for the same id, from the database or the local
                    // dispatcher, is dropped so the cache's state replaces it; only the first
                    // match is removed.
                    var info = taskInfos.FirstOrDefault(t => t.Guid == task.Id);
                    if (info != null)
                    {
                        taskInfos.Remove(info);
                    }

                    var waitTask = task;
                    // A queued server task that is not completed and waits on this client, but has
                    // no local ClientExportServerTask whose ServerTaskId matches, is shown as a
                    // status clone carrying a Failed result; the result is set on the clone, not
                    // on the cached task.
                    if (task.Status != BpStatus.Completed)
                    {
                        var queueClientServerBizTask = task as QueueClientServerBizTask;
                        if ((queueClientServerBizTask != null &&
                             queueClientServerBizTask.BpClientWaitData != null &&
                             queueClientServerBizTask.BpClientWaitData.ClientId == ClientParameters.GetClientId()))
                        {
                            var clientTask = clientExportTasks.FirstOrDefault(t => t.ServerTaskId == task.Id);
                            if (clientTask == null)
                            {
                                waitTask = task.Clone(BpCloneContext.Status);
                                waitTask.Result = new BpResultData()
                                {
                                    ResultType = BpResultDataType.Failed,
                                    FatalException =
                                        new Exception(Resources.Monitoring_ClientExportTask_Failed)
                                };
                            }
                        }
                    }

                    taskInfos.Add(CreateTaskInfo(waitTask, GetServerName(bizTask.Key)));
                }
            }

            // Rows are sorted by creation date, oldest first.
            return taskInfos.OrderBy(r => r.CreateDate).ToObservableCollection();
        }

        private IEnumerable<TaskInfo> GetFromDatabase(ClientTaskDispatcher dispatcher)
        {
            // The flag makes this a one-shot read until IsVisible or ServerNodeChanged clears it.
            if (_isLoadFormDatabase)
                return new List<TaskInfo>();
            _isLoadFormDatabase = true;
            var result = new List<TaskInfo>();

            // Reads every active satellite server's tasks from the database, labelled with that
            // server's display name.
            var servers = ServerHolder.Instance.GetActiveSatellites();
            foreach (var server in servers.Values)
            {
                var tasks = dispatcher.GetAllTaskFromDatabase(server.ServerId);
                foreach (var task in tasks)
                {
                    result.Add(CreateTaskInfo(task, GetServerName(server.ServerId)));
                }
            }
            return result;
        }

        private string GetServerName(string serverId)
        {
            // Returns an empty string for a server id the holder does not know.
            var serverMetadata = ServerHolder.Instance.Get(serverId);
            return serverMetadata != null ? serverMetadata.ServiceDisplayName : "";
        }

        private TaskInfo CreateTaskInfo(BizTask bizTask, string serverName)
        {
            // Copies a snapshot of the task's progress and status, and BizTaskStatus gets the
            // localized text chosen by ConvertForBizTask. Client is filled only for queue tasks
            // that carry wait data.
            var result = new TaskInfo()
            {
                Type = bizTask.GetType(),
                Server = serverName,
                Guid = bizTask.Id,
                CreateDate = bizTask.CreateDate,
                StartTime = bizTask.StartTime,
                ElapsedTime = bizTask.Progress.ElapsedTime,
                Task = bizTask.GetTaskDescription(),
                Operation = bizTask.GetTaskOperationDescription(),
                ProcessedCount = bizTask.Progress.ProcessedCount,
                TotalCount = bizTask.Progress.TotalCount,
                PercentValue = bizTask.Progress.PercentValue,
                Status = bizTask.Status.ToString(),
                BizTask = bizTask,
                BizTaskStatus = ConvertForBizTask(bizTask)
            };

            var queueClientServerBizTask = bizTask as QueueClientServerBizTask;
            if (queueClientServerBizTask != null && queueClientServerBizTask.BpClientWaitData != null)
            {
                result.Client = queueClientServerBizTask.BpClientWaitData.ClientId;
            }

            return result;
        }

        private void SetSelectedIndex(int index)
        {
            // Index 4 is the sync results tab, which has its own data, so the one-second refresh
            // is stopped and the sync list is initialized; any other tab restarts the refresh.
            if (index == 4)
            {
                _recurrentTask.Stop();
                SyncResultServerListVm.Initialization();
            }
            else
            {
                _recurrentTask.Start();
            }

            SwitchTabPage(index);
        }

        private string ConvertForBizTask(object value)
        {
            // Checks run in order of precedence: a non-BizTask reads Failed, then an interrupted
            // result, then a failed result, then an export task whose record progress reports an
            // error, and only then the plain status. For example, a Completed task whose
            // Result.IsFailed is true shows Failed, and a status outside the four handled ones
            // shows Unknown.
            var bizTask = value as BizTask;
            if (bizTask == null)
            {
                return Resources.Status_BizTask_Failed;
            }

            if (bizTask.Result != null)
            {
                if (bizTask.Result.IsInterrupted)
                {
                    return Resources.Status_BizTask_Interrupted;
                }

                if (bizTask.Result.IsFailed)
                {
                    return Resources.Status_BizTask_Failed;
                }
            }

            var task = bizTask as ExportServerTask;
            if (task != null)
            {
                if (task.RecordProgressData != null)
                {
                    if (task.RecordProgressData.IsError)
                    {
                        return Resources.Status_BizTask_Failed;
                    }
                }
            }

            switch (bizTask.Status)
            {
                case BpStatus.Created:
                    return Resources.Status_BizTask_Created;

                case BpStatus.WaitInQueue:
                    return Resources.Status_BizTask_WaitInQueue;

                case BpStatus.Running:
                    return Resources.Status_BizTask_Running;

                case BpStatus.Completed:
                    return Resources.Status_BizTask_Completed;
            }

            return Resources.Status_BizTask_Unknown;
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            // Showing the view starts the refresh; hiding it stops the refresh and clears the load
            // flag so the next showing reads the database again. No change notification is raised.
            set
            {
                _isVisible = value;
                if (value)
                {
                    _recurrentTask.Start();
                }
                else
                {
                    _isLoadFormDatabase = false;
                    _recurrentTask.Stop();
                }
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Stores the index before SetSelectedIndex runs, then notifies after the timer and
                // header have been updated.
                _selectedIndex = value;
                SetSelectedIndex(value);
                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        private ICommonTasksVm _allCommonTasks;
        public ICommonTasksVm AllCommonTasks
        {
            get => _allCommonTasks;
            private set
            {
                _allCommonTasks = value;
            }
        }

        private IRecordTasksVm _allRecordTasks ;
        public IRecordTasksVm AllRecordTasks
        {
            get => _allRecordTasks;
            private set
            {
                _allRecordTasks = value;
            }
        }

        private ITranslatorTasksVm _allTranslatorTasks;
        public ITranslatorTasksVm AllTranslatorTasks
        {
            get => _allTranslatorTasks;
            private set
            {
                _allTranslatorTasks= value;
            }
        }

        private IExportTasksVm _allExportTasks;
        public IExportTasksVm AllExportTasks
        {
            get => _allExportTasks;
            private set
            {
                _allExportTasks = value;
            }
        }

        private ISyncResultServerListVm _syncResultServerListVm;
        public ISyncResultServerListVm SyncResultServerListVm
        {
            get => _syncResultServerListVm;
            private set
            {
                _syncResultServerListVm = value;
            }
        }

        /// <summary>
        /// Открыть вкладку Экспорт ЦОИ
        /// </summary>
        public void SetVisibleExportTab()
        {
            // Index 0 is the export tab in SwitchTabPage; going through the property also restarts
            // the refresh and updates the header.
            SelectedIndex = 0;
        }

        public DelegateCommand<TaskInfo> AbortCommand
        {
            // Created on first access and reused; the parameter is the row whose task is aborted,
            // by its Guid, through the dispatcher.
            get { return _abortCommand ?? (_abortCommand = new DelegateCommand<TaskInfo>(Abort, true)); }
        }

        public DelegateCommand AbortAllCommand
        {
            // Created on first access and reused; aborting is delegated to the common tasks tab
            // view model.
            get { return _abortAllCommand ?? (_abortAllCommand = new DelegateCommand(AbortAll, true)); }
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Only NodeStateChanged events are routed to a handler here.
            eventData.Consume<NodeStateChanged>(ServerNodeChanged, false);
        }

        private void ServerNodeChanged(NodeStateChanged eventData)
        {
            // Only a node turning active is acted on: the refresh stops, and a pool task waits
            // three seconds, clears the load flag and restarts the refresh, so the next tick
            // reloads tasks from the database.
            if (eventData.IsActive)
            {
                _recurrentTask.Stop();

                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(3000);
                    _isLoadFormDatabase = false;
                    _recurrentTask.Start();
                });
            }
        }

        public void Dispose()
        {
            _eventSubscription.Dispose();
            _recurrentTask.Dispose();

            // The singleton cache would otherwise keep a reference to this view model through the
            // handler.
            TaskStatusCache.Instance.TasksRemovedFromDb -= TaskStatusCache_TasksRemovedFromDb;
        }

        protected override void SwitchTabPage(int index)
        {
            string headerPage;

            // Maps index to tab: 0 export, 1 record, 2 translator, 3 common, 4 sync results;
            // anything else throws ArgumentOutOfRangeException. The chosen header is inserted into
            // the MonitoringVm_Header resource format string.
            switch (index)
            {
                case 0:
                    headerPage = AllExportTasks.Header;
                    break;
                case 1:
                    headerPage = AllRecordTasks.Header;
                    break;
                case 2:
                    headerPage = AllTranslatorTasks.Header;
                    break;
                case 3:
                    headerPage = AllCommonTasks.Header;
                    break;
                case 4:
                    headerPage = SyncResultServerListVm.Header;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("index");
            }

            SelectedTabItemHeader = String.Format(Resources.MonitoringVm_Header, headerPage);
        }
    }
}
