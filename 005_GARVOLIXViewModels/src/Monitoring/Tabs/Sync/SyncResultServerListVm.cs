/*
 * Keeps one sync-result row per server listed by the server list control, matched by Guid. Each
 * refresh adds rows for new servers and drops and unsubscribes rows for servers no longer listed.
 * When there is more than one row, a sorted copy's last row becomes the reference that every row
 * checks its state against. A row raising OnNeedRefreshStatus triggers a refresh that skips row
 * initialization, while the refresh command and Initialization also initialize each row. Dispose
 * unsubscribes and disposes every row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Helper;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.Monitoring.Tabs.Sync
{
    public class SyncResultServerListVm : GridViewModelBase<ISyncResultServerVm>, ISyncResultServerListVm, IDisposable
    {
        private readonly IListServersControlVm _listServersControlVm;
        private AsyncProgressCommand _refreshCommand;
        private DelegateCommand _openManualSyncCommand;

        public SyncResultServerListVm(IListServersControlVm listServersControlVm)
        {
            _listServersControlVm = listServersControlVm;

            ExceptionHelper.ThrowIfArgumentIsNull(listServersControlVm, string.Empty);
            Source = new ObservableCollection<ISyncResultServerVm>();

            Columns = new ObservableCollection<Column>
            {
                new Column
                {
                    FieldName = "DisplayName",
                    Header = Resources.Monitoring_BizTask_Column_Server
                },
                new Column
                {
                    FieldName = "StatusServer",
                    Header = Resources.SyncResultServerListVm_Column_Access
                },
                new Column
                {
                    FieldName = "Error",
                    Header = Resources.SyncResultServerListVm_Column_Error,
                    Settings = ColumnType.Custom,
                    SettingName = "Error"
                },
                new Column()
                {
                    FieldName = "LastDateUpdate",
                    Header = Resources.SyncResultServerListVm_Column_LastDateUpdate,
                    Settings = ColumnType.Custom,
                    SettingName = "DateToNull",
                    Width = 120,
                    FixedWidth = true
                },
                new Column
                {
                    FieldName = "StatusSync",
                    Header = Resources.SyncResultServerListVm_Column_StatusSync,
                    Settings = ColumnType.Custom,
                    SettingName = "StatusSync",
                    Width = 200,
                    FixedWidth = true
                },
                new Column()
                {
                    FieldName = "Version",
                    Header = Resources.Monitoring_BizTask_Column_Version,
                    Width = 75
                }
            };

            // Builds rows for the current servers without initializing them; that happens in
            // Initialization or the refresh command.
            RefreshServerList(listServersControlVm);
        }

        void syncResultServerVm_OnNeedRefreshStatus(object sender, System.EventArgs e)
        {
            // A row asking for a status refresh resyncs rows and states without reinitializing
            // every row.
            RefreshInternal(false);
        }

        public string Header
        {
            get { return Resources.MonitoringControl_SyncServers; }
        }

        public AsyncProgressCommand RefreshCommand
        {
            get
            {
                // Created once on first read and reused.
                return _refreshCommand ?? (_refreshCommand = new AsyncProgressCommand(() => RefreshInternal(true)));
            }
        }

        public DelegateCommand OpenManualSyncCommand
        {
            get
            {
                return _openManualSyncCommand ??
                       (_openManualSyncCommand = new DelegateCommand(OpenManualSyncInternal, CanOpenManualSync));
            }
        }

        public void Initialization()
        {
            RefreshInternal(true);
        }

        private void RefreshServerList(IListServersControlVm listServersControlVm)
        {
            var checkedServers = listServersControlVm.Servers.ToList();
            // Iterates a snapshot of Servers and adds a row only for a server whose Guid no row
            // has yet.
            foreach (var server in checkedServers.Where(server => Source.All(item => item.ServerGuid != server.Guid)))
            {
                var syncResultServerVm = new SyncResultServerVm(server);
                syncResultServerVm.OnNeedRefreshStatus += syncResultServerVm_OnNeedRefreshStatus;
                Source.Add(syncResultServerVm);
            }

            // Iterates a copy because rows are removed from Source inside the loop, and an
            // ObservableCollection cannot change while being enumerated. Example: rows {A,B} and
            // servers {B,C} end as rows {B,C}, with A unsubscribed.
            var removedServers = Source.ToList();
            foreach (var syncResultServerVm in removedServers)
            {
                var virtualServer = checkedServers.FirstOrDefault(item => item.Guid == syncResultServerVm.ServerGuid);
                if (virtualServer == null)
                {
                    // Unsubscribing keeps removed rows from calling back into this list.
                    syncResultServerVm.OnNeedRefreshStatus -= syncResultServerVm_OnNeedRefreshStatus;
                    Source.Remove(syncResultServerVm);
                }
            }
        }

        private void RefreshInternal(bool isInitialization)
        {
            RefreshServerList(_listServersControlVm);

            if (isInitialization)
            {
                // Only the command and Initialization pass true; row events pass false, so rows
                // are not reinitialized.
                foreach (var syncResultServerVm in Source.ToList())
                {
                    syncResultServerVm.Initialization();
                }
            }

            // With zero or one row there is nothing to compare, so no CheckState call is made.
            if (Source.Count > 1)
            {
                var sortedItems = Source.ToList();
                // Uses the rows' default ordering, so rows must be comparable; the last row after
                // sorting becomes etalon.
                sortedItems.Sort();

                var etalon = sortedItems.LastOrDefault();
                if (etalon != null)
                {
                    // Every row, etalon included, checks its state against etalon.
                    sortedItems.ForEach(syncVm => syncVm.CheckState(etalon));
                }
            }
        }

        private void OpenManualSyncInternal()
        {
            // Only posts the event; opening the settings window is left to whoever handles it.
            EventHolder.Instance.AddEvent(new OpenSettingsWindowEvent());
        }

        private bool CanOpenManualSync()
        {
            // Enabled for admin users only.
            return CurrentUserHelper.IsCurrentUserAdmin();
        }

        public void Dispose()
        {
            // Rows stay in Source after being disposed.
            foreach (var vm in Source.ToList())
            {
                vm.OnNeedRefreshStatus -= syncResultServerVm_OnNeedRefreshStatus;
                vm.Dispose();
            }
        }
    }
}
