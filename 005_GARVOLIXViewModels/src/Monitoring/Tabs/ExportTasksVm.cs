/*
 * Backs the export tab of a monitoring view: it defines the grid columns, filters incoming tasks
 * by the user's export permission and channels, and keeps Source as the list of visible rows. The
 * base class feeds rows through InsertToSource and UpdateRowInSource; both rewrite Operation with
 * any error text and call RefreshCommands so command availability is re-queried. Stop, delete and
 * restart first ask the user to confirm, then try to send a message to the matching local client
 * export task, and fall back to the task dispatcher when that message is not handled. Deleted task
 * ids are kept in _removedTasks so later updates do not re-add their rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows;
using GARVOLIX.Client.Helper;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskClient.Tasks.Export.Messages;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Utilities;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public class ExportTasksVm : BaseTasksVm, IExportTasksVm
    {
        /// <summary>
        /// Ids of tasks deleted through this tab. InsertToSource checks this list so that a
        /// progress update arriving after deletion does not bring the row back.
        /// </summary>
        private readonly List<Guid> _removedTasks = new List<Guid>();
        /// <summary>
        /// The last CanStopInternal result seen by RefreshCommands, so command requery is triggered
        /// only when that result changes.
        /// </summary>
        private bool _isRefreshCommand;

        public ExportTasksVm()
        {
            Source = new ObservableCollection<TaskInfo>();

            // Each Column binds a TaskInfo property by FieldName; with ColumnType.Custom,
            // SettingName selects the cell setting used for display. The last column has no
            // FieldName, so it is not bound to a TaskInfo property.
            Columns = new ObservableCollection<Column>()
                {
                    new Column
                        {
                            FieldName = "CreateDate",
                            Header = Resources.Monitoring_ExportTask_Column_CreateDate,
                            Settings = ColumnType.Custom,
                            SettingName = "DateWithTime",
                            Width = 110,
                            MinWidth = 110
                        },
                    new Column
                        {
                            FieldName = "Server",
                            Header = Resources.Monitoring_BizTask_Column_Server,
                            Settings = ColumnType.Custom,
                            SettingName = "Filtering",
                            Width = 120,
                            MinWidth = 120
                        },
                    new Column
                        {
                            FieldName = "Client",
                            Header = Resources.Monitoring_BizTask_Column_Client,
                            Settings = ColumnType.Custom,
                            SettingName = "Filtering",
                            Width = 120,
                            MinWidth = 120
                        },
                    new Column
                        {
                            FieldName = "Task",
                            Header = Resources.Monitoring_BizTask_Column_Task,
                            Settings = ColumnType.Custom,
                            SettingName = "TextWrapping",
                            Width = 250,
                            MinWidth = 254
                        },
                    new Column
                        {
                            FieldName = "Operation",
                            Header = Resources.Monitoring_BizTask_Column_Operation,
                            Settings = ColumnType.Custom,
                            SettingName = "Filtering",
                            Width = 120,
                            MinWidth = 120
                        },
                    new Column
                        {
                            FieldName = "BizTaskStatus",
                            Header = Resources.Monitoring_BizTask_Column_Status,
                            Settings = ColumnType.Custom,
                            SettingName = "ExportStatus",
                            Width = 120,
                            MinWidth = 120
                        },
                    new Column
                        {
                            FieldName = "ElapsedTime",
                            Header = Resources.Monitoring_BizTask_Column_ElapsedTime,
                            Settings = ColumnType.Custom,
                            SettingName = "TextWrappingDateTime",
                            Width = 80,
                            MinWidth = 80
                        },
                    new Column
                        {
                            Settings = ColumnType.Custom,
                            SettingName = "ExportCommand",
                            Header = Resources.Monitoring_ExportTask_Actions,
                            Width = 100,
                            MinWidth = 100,
                        }
                };
        }

        public override string Header
        {
            get { return Resources.MonitoringControl_Export; }
        }

        public override List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list)
        {
            // A user without the ChannelExport operation sees no export tasks at all, whatever their
            // channels.
            if (!CurrentUserHelper.HasOperation(MarshalSecurityOperation.ChannelExport))
                return new List<TaskInfo>();

            return list.Where(AllowTask).ToList();
        }

        /// <summary>
        /// Empty override, so the base implementation does not run for this tab. Within this class,
        /// rows leave Source through DeleteInternal and RemoveTasksFromSource.
        /// </summary>
        protected override void RemoveCompletedTasks(List<TaskInfo> allByTypeTasks) { }

        protected override void InsertToSource(TaskInfo progressInfo)
        {
            lock (_lockSource)
            {
                // A task deleted earlier is ignored even if the server still reports it.
                if (_removedTasks.Contains(progressInfo.BizTask.Id))
                {
                    return;
                }

                // Error text is written into Operation before the row becomes visible.
                UpdateOperationIfError(progressInfo);

                // Only the last row is compared. Example: the last row was created at 10:05 and an
                // incoming task at 10:07, so it is appended; if the incoming task was created at
                // 10:03, it goes one place back instead.
                BizTask lastTask = Source.Select(s => s.BizTask).LastOrDefault();
                if (lastTask == null)
                {
                    Source.Add(progressInfo);
                }
                else
                {
                    if (lastTask.CreateDate <= progressInfo.BizTask.CreateDate)
                    {
                        Source.Add(progressInfo);
                    }
                    else
                    {
                        // The new row is placed just before the last row, without searching
                        // further back, so a task older than the last two rows is not moved into
                        // full date order.
                        Source.Insert(Source.Count - 1, progressInfo);
                    }
                }

                // Runs inside the lock, after the row is in Source.
                RefreshCommands(progressInfo);
            }
        }

        protected override void UpdateRowInSource(TaskInfo rowInSource, TaskInfo progressInfo)
        {
            // Operation is rewritten on progressInfo before the base call, so the base update
            // receives the error text.
            UpdateOperationIfError(progressInfo);
            base.UpdateRowInSource(rowInSource, progressInfo);
            RefreshCommands(progressInfo);
        }

        #region StopCommand

        private DelegateCommand<TaskInfo> _stopCommand;

        public DelegateCommand<TaskInfo> StopCommand
        {
            // Created on first access. WPF calls CanStopInternal again when RefreshCommands
            // invalidates requery.
            get { return _stopCommand ?? (_stopCommand = new DelegateCommand<TaskInfo>(StopInternal, CanStopInternal)); }
        }

        #endregion

        #region DeleteCommand

        private DelegateCommand<TaskInfo> _deleteCommand;

        public DelegateCommand<TaskInfo> DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand<TaskInfo>(DeleteInternal, CanDeleteInternal)); }
        }

        #endregion

        #region DeleteSelectedCommand

        private DelegateCommand _deleteSelectedCommand;

        public DelegateCommand DeleteSelectedCommand
        {
            get { return _deleteSelectedCommand ?? (_deleteSelectedCommand = new DelegateCommand(DeleteSelectedInternal, CanDeleteSelectedInternal)); }
        }

        #endregion

        #region RestartCommand

        private DelegateCommand<TaskInfo> _restartCommand;

        public DelegateCommand<TaskInfo> RestartCommand
        {
            get { return _restartCommand ?? (_restartCommand = new DelegateCommand<TaskInfo>(RestartInternal, CanRestartInternal)); }
        }
        #endregion

        /// <summary>
        /// Removes each listed id from Source and records it in _removedTasks, under the same lock
        /// as InsertToSource.
        /// </summary>
        public void RemoveTasksFromSource(List<Guid> removedTasks)
        {
            lock (_lockSource)
            {
                foreach (var removedTask in removedTasks)
                {
                    var taskInfo = Source.FirstOrDefault(x => x.BizTask.Id == removedTask);
                    // If no row matches, taskInfo is null and Remove does nothing. The id is still
                    // recorded, so a row that arrives later is blocked.
                    Source.Remove(taskInfo);
                    _removedTasks.Add(removedTask);
                }
            }
        }

        /// <summary>
        /// Admins see every export task. Other users see a task only if every channel in its pack
        /// is allowed.
        /// </summary>
        private bool AllowTask(TaskInfo task)
        {
            var bizTask = task.BizTask as ExportServerTask;
            if (bizTask != null)
            {
                // A pack with no channels passes, because All over an empty sequence is true.
                return CurrentUserHelper.IsCurrentUserAdmin() || bizTask.PackInfo.GetChannels().All(CurrentUserHelper.IsAllowChannel);
            }

            var clientBizTask = task.BizTask as ClientExportServerTask;
            if (clientBizTask != null)
            {
                return CurrentUserHelper.IsCurrentUserAdmin() || clientBizTask.PackInfo.GetChannels().All(CurrentUserHelper.IsAllowChannel);
            }

            // Any other task type is never shown in this tab.
            return false;
        }

        private bool CanStopInternal(TaskInfo taskInfo)
        {
            return taskInfo != null && taskInfo.BizTask != null && taskInfo.BizTask.Status == BpStatus.Running;
        }

        private void StopInternal(TaskInfo taskInfo)
        {
            if (MessageBoxTask.RunTask(Resources.Monitoring_ExportTask_CanStop, Resources.MessageBox_CaptionWarning) != DialogResultForm.Ok)
                return;

            // Only ExportServerTask rows can be stopped; for any other row this returns after the
            // confirmation with no effect.
            var serverTask = taskInfo.BizTask as ExportServerTask;
            if (serverTask == null)
                return;

            // If the local client export task handled the stop message, the dispatcher abort is
            // skipped; otherwise the task is aborted by the row's Guid.
            if (SentMessageOnClientExport(taskInfo, new ExportStopOnClientMsg()))
                return;

            TaskDispatcher.Instance.AbortTask(taskInfo.Guid);
        }
/// <summary>
        /// Получает значение, показывающее, можно ли удалять только что запущенный процесс выгрузки
        /// 
        /// </summary>
        /// <param name="taskInfo">
        /// 
        /// Задача
        /// </param>
        /// <returns>
        /// 
        /// Возвращает истину, если можно удалить, ложь - если нельзя
        /// </returns>
        private bool CanDeleteInternal(TaskInfo taskInfo)
        {
            return true;
        }
/// <summary>
        /// Удаляет только выбранный процесс выгрузки
        /// 
        /// </summary>
        /// <param name="taskInfo">
        /// 
        /// Задача
        /// </param>
        private void DeleteInternal(TaskInfo taskInfo)
        {
            if (MessageBoxTask.RunTask(Resources.Monitoring_ExportTask_CanDelete, Resources.MessageBox_CaptionWarning) != DialogResultForm.Ok)
                return;

            var serverTask = taskInfo.BizTask as ExportServerTask;
            if (serverTask == null)
                return;

            // The dispatcher removes the task only when no local client task handled the remove
            // message. In both cases the row is removed from this view.
            if (!SentMessageOnClientExport(taskInfo, new ExportRemoveOnClientMsg()))
                TaskDispatcher.Instance.AbortAndRemoveTask(taskInfo.BizTask);

            // The id is recorded before the row is removed, so a later insert of the same task is
            // ignored.
            _removedTasks.Add(serverTask.Id);
            Source.Remove(taskInfo);
        }
        private bool CanRestartInternal(TaskInfo taskInfo)
        {
            // Restart is refused only for a completed task whose result is missing or not marked
            // failed or interrupted. Every other state, including a null task, returns true.
            if (taskInfo != null && taskInfo.BizTask != null && taskInfo.BizTask.Status == BpStatus.Completed &&
                (taskInfo.BizTask.Result == null || !taskInfo.BizTask.Result.IsFailedOrInterrupted))
                return false;

            return true;
        }

        private void RestartInternal(TaskInfo taskInfo)
        {
            if (MessageBoxTask.RunTask(Resources.Monitoring_ExportTask_CanRestart, Resources.MessageBox_CaptionWarning) != DialogResultForm.Ok)
                return;

            var serverTask = taskInfo.BizTask as ExportServerTask;
            if (serverTask == null)
                return;

            // Если выгрузка была запущена на другом клиенте, то нельзя ее рестартануть
            if (serverTask.BpClientWaitData == null || serverTask.BpClientWaitData.ClientId != ClientParameters.GetClientId())
                return;

            // As with stop and delete, a handled message ends the restart here.
            if (SentMessageOnClientExport(taskInfo, new ExportRestartOnClientMsg()))
                return;

            var serverId = ((IClientServerBizTask)serverTask).ServerId;
            // The restart reuses the original pack and client directory and passes the existing
            // serverTask as the last argument.
            ClientExportServerTask.RunAsync(serverId, serverTask.PackInfo, serverTask.DirectoryOnClient,
                                                              serverTask);
        }

        private bool CanDeleteSelectedInternal()
        {
            // Disabled for a null or empty selection.
            return SelectedItems != null && SelectedItems.Count > 0;
        }

        private void DeleteSelectedInternal()
        {
            if (MessageBoxTask.RunTask(Resources.Monitoring_ExportTask_DeleteAllSelectedTasks, Resources.MessageBox_CaptionWarning) != DialogResultForm.Ok)
                return;

            if (SelectedItems == null)
                return;

            // Runs on a background task and calls only the dispatcher. Unlike DeleteInternal, it
            // sends no client message, does not touch Source or _removedTasks, and accepts rows of
            // any task type.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The selection is copied before the loop, so the loop does not iterate a
                    // collection that may change meanwhile.
                    var itemsForRemove = SelectedItems.ToList();
                    foreach (var item in itemsForRemove)
                    {
                        TaskDispatcher.Instance.AbortAndRemoveTask(item.BizTask);
                    }
                });
        }

        /// <summary>
        /// Returns true only if all of these hold: the dispatcher is a ClientTaskDispatcher, the
        /// row is an ExportServerTask, a local ClientExportServerTask with that ServerTaskId
        /// exists, and it handled the message. A false result tells the caller to use the
        /// dispatcher instead.
        /// </summary>
        private bool SentMessageOnClientExport(TaskInfo taskInfo, BpMsg bpMsg)
        {
            var clientTaskDispatcher = TaskDispatcher.Instance as ClientTaskDispatcher;
            if (clientTaskDispatcher == null)
                return false;

            var serverTask = taskInfo.BizTask as ExportServerTask;
            if (serverTask == null)
                return false;

            var clientTask = clientTaskDispatcher.OfType<ClientExportServerTask>().FirstOrDefault(t => t.ServerTaskId == serverTask.Id);
            if (clientTask == null)
                return false;

            var result = clientTaskDispatcher.SendTaskMsg(clientTask.Id, bpMsg);
            return result == SendTaskMsgResult.Handled;
        }

        /// <summary>
        /// For an ExportServerTask whose result is failed or interrupted, the business-error
        /// exception message takes precedence over the fatal exception message. If neither is
        /// present, Operation is left unchanged. The progress-data error is used only when the
        /// result is not failed or interrupted.
        /// </summary>
        private void UpdateOperationIfError(TaskInfo progressInfo)
        {
            var bizTask = progressInfo.BizTask as ExportServerTask;
            if (bizTask != null && bizTask.Result != null && bizTask.Result.IsFailedOrInterrupted)
            {
                if (bizTask.Result.BusinessError != null && bizTask.Result.BusinessError.Exception != null)
                {
                    progressInfo.Operation = bizTask.Result.BusinessError.Exception.Message;
                }
                else if (bizTask.Result.FatalException != null)
                {
                    progressInfo.Operation = bizTask.Result.FatalException.Message;
                }
            }
            else if (bizTask != null && bizTask.RecordProgressData != null && bizTask.RecordProgressData.IsError)
            {
                progressInfo.Operation = bizTask.RecordProgressData.ErrorMessage;
            }
        }

        private void RefreshCommands(TaskInfo progressInfo)
        {
            // One flag is shared by all rows. Example: a running row sets it to true and triggers
            // a requery; a later update for a completed row sets it to false and triggers another.
            bool newValue = CanStopInternal(progressInfo);

            if (_isRefreshCommand == newValue)
                return;         // Статус не изменился, ничего не делаем

            _isRefreshCommand = newValue;
            // InvalidateRequerySuggested makes WPF re-evaluate CanExecute on every command. It is
            // dispatched to the UI thread because updates may arrive from other threads.
            DispatcherHelper.CheckInvokeOnUI(CommandManager.InvalidateRequerySuggested);
        }
    }
}
