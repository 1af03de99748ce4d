/*
 * Declares the base task tab. UpdateTasks receives the full task list, and GetByTypeTasks returns
 * the part of a given list that the tab picks by task type.
 */
using System.Collections.Generic;
using GARVOLIX.TaskClient.WcfPlayer;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public interface IBaseTasksVm : ITabHeader
    {
        /// <summary>
        /// Обновление всего списка всех задач
        /// </summary>
        void UpdateTasks(System.Collections.ObjectModel.ObservableCollection<TaskInfo> list );

        List<TaskInfo> GetByTypeTasks( System.Collections.ObjectModel.ObservableCollection<TaskInfo> list);
    }
}
