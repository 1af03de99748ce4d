/*
 * Export task tab: stop, delete and restart commands for one task, deletion of the selected tasks,
 * and removal of tasks from the source by Guid.
 */
using System;
using GARVOLIX.TaskClient.WcfPlayer;
using DevExpress.Xpf.Mvvm;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public interface IExportTasksVm : IBaseTasksVm
    {
        DelegateCommand<TaskInfo> StopCommand { get; }
        DelegateCommand<TaskInfo> DeleteCommand { get; }
        DelegateCommand DeleteSelectedCommand { get; }
        DelegateCommand<TaskInfo> RestartCommand { get; }

        void RemoveTasksFromSource(List<Guid> removedTasks);
    }
}
