/*
 * Tests MonitoringVm's timed refresh of its task lists. One Tasks stub serves all four task-list
 * interfaces and counts UpdateTasks calls, and a SyncList stub counts initialisations of the sync
 * tab. The test sleeps for over a second between checks. It expects one round of refreshes at
 * construction only, more rounds while IsVisible is true, and none while hidden or while index 4
 * is selected, where the sync list is initialised once instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels.Monitoring;
using GARVOLIX.ViewModels.Monitoring.Tabs;
using GARVOLIX.ViewModels.Monitoring.Tabs.Sync;
using GARVOLIX.ViewModels.ProgressCommands;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The monitor's task lists: refreshed every second while its control is visible (the
    /// control's IsVisibleChanged sets IsVisible), not while hidden or on the sync tab.
    /// </summary>
    public class MonitoringRefreshTests
    {
        private class Tasks : ICommonTasksVm, IRecordTasksVm, ITranslatorTasksVm, IExportTasksVm
        {
            /// <summary>
            /// One counter shared by all four interfaces, so a full refresh round adds 4. It is
            /// incremented with Interlocked because the refresh may run on a thread other than the
            /// test's.
            /// </summary>
            public int Updates;
            public string Header { get { return "tasks"; } }
            public void UpdateTasks(ObservableCollection<TaskInfo> list) { Interlocked.Increment(ref Updates); }
            public List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list) { return new List<TaskInfo>(); }
            public void AbortAll() { }
            public DelegateCommand<TaskInfo> StopCommand { get { return null; } }
            public DelegateCommand<TaskInfo> DeleteCommand { get { return null; } }
            public DelegateCommand DeleteSelectedCommand { get { return null; } }
            public DelegateCommand<TaskInfo> RestartCommand { get { return null; } }
            public void RemoveTasksFromSource(List<Guid> removedTasks) { }
        }

        private class SyncList : ISyncResultServerListVm
        {
            public int Initializations;
            public string Header { get { return "sync"; } }
            public AsyncProgressCommand RefreshCommand { get { return null; } }
            public DelegateCommand OpenManualSyncCommand { get { return null; } }
            public void Initialization() { Initializations++; }
            public void Dispose() { }
        }

        [Fact]
        public void TasksRefreshWhileVisibleAndStopWhenHiddenOrOnTheSyncTab()
        {
            var tasks = new Tasks();
            var sync = new SyncList();
            // The same stub fills all four task-tab slots, so every tab's update lands in one
            // counter.
            using (var vm = new MonitoringVm(tasks, tasks, tasks, tasks, sync))
            {
                Thread.Sleep(1500);
                // Only the refresh the constructor makes, once per tab.
                Assert.Equal(4, tasks.Updates);

                vm.IsVisible = true;
                Thread.Sleep(1600);
                // Visible for 1.6 seconds, at least one more round must have arrived; the message
                // shows the count if it hasn't.
                Assert.True(tasks.Updates > 4, tasks.Updates.ToString());

                vm.IsVisible = false;
                // A snapshot taken right after hiding; the count must not move from here.
                var hidden = tasks.Updates;
                Thread.Sleep(1500);
                Assert.Equal(hidden, tasks.Updates);

                vm.IsVisible = true;
                // Index 4 selects the sync tab: task refreshes stop while it is shown, and its
                // list is initialised exactly once.
                vm.SelectedIndex = 4;
                var onSync = tasks.Updates;
                Thread.Sleep(1500);
                Assert.Equal(onSync, tasks.Updates);
                Assert.Equal(1, sync.Initializations);
            }
        }
    }
}
