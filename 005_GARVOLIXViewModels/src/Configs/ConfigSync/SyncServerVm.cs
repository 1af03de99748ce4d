/*
 * Drives a manual synchronization tab. The servers of the current configuration system are listed
 * as SyncServerVm rows, one server is chosen as the source, and the others are checked as targets.
 * SwitchTabPage rebuilds the rows and preselects the server whose id matches
 * ClientParameters.ConfigurationServerId. Setting SelectedSource re-checks and re-enables every
 * row except the source, which is unchecked and disabled. SyncCommand then passes the source id
 * and the ids of all checked rows to ServersSynchronizationHelper.Synchronize.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.Configs.ConfigSync
{
    public class ConfigSyncVm : TabMain, IConfigSyncVm
    {
        private ISyncServerVm _selectedSource;

        public ISyncServerVm SelectedSource
        {
            get
            {
                return _selectedSource;
            }
            set
            {
                // Every row is reset to checked and enabled first, so earlier target choices are
                // discarded. With servers S1, S2 and S3 and source S2, S1 and S3 end up checked
                // and enabled, while S2 is unchecked and disabled. A null value leaves the rows as
                // they were.
                _selectedSource = value;
                if (_selectedSource != null)
                {
                    foreach (var serverVm in _serverVms)
                    {
                        serverVm.IsChecked = true;
                        serverVm.IsEnabled = true;
                        // Rows are matched by ConfigServer.Equals, not by comparing the row view
                        // models.
                        if (serverVm.ConfigServer.Equals(_selectedSource.ConfigServer))
                        {
                            serverVm.IsChecked = false;
                            serverVm.IsEnabled = false;
                        }
                    }
                }
                RaisePropertyChanged("SelectedSource");
            }
        }

        /// <summary>
        /// The collection is readonly and has no setter, so SwitchTabPage refills this same
        /// instance.
        /// </summary>
        private readonly ObservableCollection<ISyncServerVm> _serverVms = new ObservableCollection<ISyncServerVm>();
        public ObservableCollection<ISyncServerVm> ServerVms
        {
            get
            {
                return _serverVms;
            }
        }

        private GARVOLIX.ViewModels.ProgressCommands.AsyncProgressCommand _syncCommand;
        public GARVOLIX.ViewModels.ProgressCommands.AsyncProgressCommand SyncCommand
        {
            get
            {
                return _syncCommand ?? (_syncCommand = new ProgressCommands.AsyncProgressCommand(SyncInternal, CanSyncInternal));
            }
        }

        public ConfigSyncVm()
        {
            SelectedTabItemHeader = Resources.AppMenuItemListVm_ConfigSystemVm_ManualSync;
        }

        private bool CanSyncInternal()
        {
            // Sync requires a source and at least one checked target.
            return SelectedSource != null && ServerVms.Any(s => s.IsChecked);
        }

        private void SyncInternal()
        {
            // The SelectedSource setter unchecks the source row, so the source is left out of this
            // list unless that row is checked again later.
            var serverIds = ServerVms.Where(s => s.IsChecked).Select(s => s.ConfigServer.ServerId).ToList();
            ServersSynchronizationHelper.Synchronize(SelectedSource.ConfigServer.ServerId, serverIds);
        }

        protected override void SwitchTabPage(int index)
        {
            // The index argument is not used; the server list is rebuilt from the current
            // configuration system on each call.
            var currentConfigSystem = clConfigSystem.GetByGuid(ClientParameters.CurrentConfigSystem, null);
            ServerVms.Clear();
            foreach (var server in currentConfigSystem.ConfigServers)
                ServerVms.Add(new SyncServerVm(server));

            // If no server has the configured id, SelectedSource becomes null, the new rows keep
            // their default checked state, and SyncCommand cannot run.
            SelectedSource = ServerVms.FirstOrDefault(s => s.ConfigServer.ServerId == ClientParameters.ConfigurationServerId);
        }
    }

    public class SyncServerVm : ViewModelBase, ISyncServerVm
    {
        public SyncServerVm(clConfigServer configServer)
        {
            _configServer = configServer;
            // Reads through the ConfigServer property, so the field must be assigned first;
            // DisplayName is copied once and does not follow later changes to the server.
            DisplayName = ConfigServer.DisplayName;
        }

        /// <summary>
        /// Both flags default to true, so a new row starts as an enabled, checked sync target.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        private bool _isChecked = true;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        readonly clConfigServer _configServer;
        public clConfigServer ConfigServer
        {
            get
            {
                return _configServer;
            }
        }
    }
}
