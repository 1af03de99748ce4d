/*
 * Declares the monitoring tab, which is disposable. It groups the common, record, translator and
 * export task tabs with the sync result server list, holds visibility and the selected tab index,
 * offers commands to abort one task or all of them, and sets the export tab's visibility.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Monitoring.Tabs;
using GARVOLIX.ViewModels.Monitoring.Tabs.Sync;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.ViewModels.Monitoring
{
    public interface IMonitoringVm:ITabMain, IDisposable
    {
        ICommonTasksVm AllCommonTasks { get; }
        IRecordTasksVm AllRecordTasks { get; }
        ITranslatorTasksVm AllTranslatorTasks { get; }
        IExportTasksVm AllExportTasks { get; }

        ISyncResultServerListVm SyncResultServerListVm { get; }

        bool IsVisible { get; set; }
        int SelectedIndex { get; set; }

        /// <summary>
        /// Установка видимости вкладки экспорта архива
        /// </summary>
        void SetVisibleExportTab();

        DelegateCommand<TaskInfo> AbortCommand { get; }
        DelegateCommand AbortAllCommand { get; }
    }
}
