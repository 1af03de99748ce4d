/*
 * Shows one configured server's activity and synchronization state in a monitoring view. The
 * constructor subscribes to the global event producer right away, and Initialization must then be
 * called to load the server's properties, name and version, plus its activity and last-command
 * info when server metadata exists. Node state events flip the active flag, reload command info
 * and raise OnNeedRefreshStatus when a server becomes active. Node data events only rename it.
 * CheckState and CompareTo both judge a server by its command Count and LastDateUpdate against
 * another view model, and Dispose ends the event subscription.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Sync;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Monitoring.Tabs.Sync
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
    public class SyncResultServerVm : ViewModelBase, ISyncResultServerVm, IComparable<ISyncResultServerVm>, IDisposable, IEventConsumer
    {
        #region private fields

        /// <summary>
        /// Subscription handle returned by Subscribe; disposing it in Dispose stops event delivery
        /// to this instance.
        /// </summary>
        private readonly EventSubscription _eventProducer;
        private readonly clConfigServer _server;
        private string _displayName;
        private string _statusServer;
        private string _error;
        private DateTime _lastDateUpdate;
        private string _statusSync;
        private bool _isActiveServer;
        private bool _isSyncServer;
        private string _version;

        #endregion

        public SyncResultServerVm(clConfigServer server)
        {
            // The subscription is made before _server is assigned, so the handlers check _server
            // for null and ignore anything that arrives without a server.
            _eventProducer = EventProducer.Instance.Subscribe(this);

            _server = server;
        }

        #region public properties
        
        public string DisplayName
        {
            get { return _displayName; }
            private set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        }

        public Guid ServerGuid
        {
            // Guid.Empty stands in when the view model was built with a null server.
            get { return _server != null ? _server.Guid : Guid.Empty; }
        }

        public string StatusServer
        {
            get { return _statusServer; }
            private set
            {
                if (_statusServer != value)
                {
                    _statusServer = value;
                    RaisePropertyChanged(() => StatusServer);
                }
            }
        }

        public string Error
        {
            get { return _error; }
            private set
            {
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged(() => Error);
                }
            }
        }

        public DateTime LastDateUpdate
        {
            get { return _lastDateUpdate; }
            private set
            {
                if (_lastDateUpdate != value)
                {
                    _lastDateUpdate = value;
                    RaisePropertyChanged(() => LastDateUpdate);
                }
            }
        }

        public string StatusSync
        {
            get { return _statusSync; }
            private set
            {
                if (_statusSync != value)
                {
                    _statusSync = value;
                    RaisePropertyChanged(() => StatusSync);
                }
            }
        }

        public string Version 
        {
            get { return _version; }
            private set
            {
                if (_version != value)
                {
                    _version = value;
                    RaisePropertyChanged(() => Version);
                }
            }
        }

        /// <summary>
        /// Unlike the string setters above, this setter and IsSyncServer raise a change
        /// notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsActiveServer
        {
            get { return _isActiveServer; }
            private set
            {
                _isActiveServer = value;
                RaisePropertyChanged(() => IsActiveServer);
            }
        }

        public bool IsSyncServer
        {
            get { return _isSyncServer; }
            set
            {
                _isSyncServer = value;
                RaisePropertyChanged(() => IsSyncServer);
            }
        }

        /// <summary>
        /// No change notification is raised for Count; only RefreshLastCommand sets it, and
        /// CheckState and CompareTo read it.
        /// </summary>
        public int Count { get; private set; }

        #endregion

        #region ISyncResultServerVm members

        public void Initialization()
        {
            // A null server is only rejected here, not in the constructor.
            ExceptionHelper.ThrowIfArgumentIsNull(_server, "server is null");

            // Any exception from LoadProperties is swallowed, so the name and version below come
            // from whatever state the server object already has.
            try
            { _server.LoadProperties(); }
            catch
            { }

            DisplayName = _server.DisplayName;
            Version = GetVersion();
            ServerMetadata meta = ServerHolder.Instance.Get(_server.ServerId);
            // Without registered metadata, IsActiveServer stays false, StatusServer stays null and
            // no command info is loaded.
            if (meta != null)
            {
                IsActiveServer = meta.IsActive;

                SetStatusServer(meta.IsActive);
                RefreshLastCommand();
            }
        }

        public void CheckState(ISyncResultServerVm etalonVm)
        {
            // For an inactive server, the date and error are cleared and IsSyncServer is set
            // false; StatusSync is left as it was.
            if (!IsActiveServer)
            {
                SetNotActiveLastCommand();
                return;
            }

            // Reference comparison: the reference server keeps the sync status that
            // RefreshLastCommand gave it.
            if (etalonVm == this)
                return;

            // Both values must match, e.g. 10 commands and the same date give sync, while 9
            // against 10 gives not-sync; etalonVm must be non-null here.
            bool isSync = Count == etalonVm.Count && LastDateUpdate == etalonVm.LastDateUpdate;
            SetSyncStatus(isSync);
        }

        public event EventHandler OnNeedRefreshStatus;

        #endregion

        #region IEventConsumer members

        /// <summary>
        /// Offers every incoming event to both handlers in turn.
        /// </summary>
        public void ConsumeEvent(MarshalObjects.Tasks.Events.EventDataBase eventData)
        {
            eventData.Consume<NodeDataChanged>(NodeDataChangedExecute);
            eventData.Consume<NodeStateChanged>(NodeStateChangedExecute);
        }

        private void NodeStateChangedExecute(NodeStateChanged eventData)
        {
            // Events for other servers, and repeats that do not change the active flag, are
            // ignored, so the refresh and OnNeedRefreshStatus happen only on an actual transition.
            if (_server == null || _server.ServerId != eventData.ServerId ||
                IsActiveServer == eventData.IsActive)
                return;

            IsActiveServer = eventData.IsActive;

            SetStatusServer(eventData.IsActive);

            if (IsActiveServer)
            {
                RefreshLastCommand();

                // Raised after RefreshLastCommand, so listeners that recompare servers see the
                // fresh Count and LastDateUpdate.
                if (OnNeedRefreshStatus != null)
                    OnNeedRefreshStatus(this, EventArgs.Empty);
            }
            else
            {
                SetNotActiveLastCommand();

                StatusSync = string.Empty;
            }
        }

        private void NodeDataChangedExecute(NodeDataChanged eventData)
        {
            if (_server == null || _server.ServerId != eventData.Server.ServerId)
                return;

            DisplayName = eventData.Server.DisplayName;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads the server's metadata again and asks clSyncCommand for its last-command info; an
        /// inactive server is cleared instead.
        /// </summary>
        private void RefreshLastCommand()
        {
            try
            {
                ServerMetadata meta = ServerHolder.Instance.Get(_server.ServerId);
                if (meta.IsActive == false)
                {
                    SetNotActiveLastCommand();
                    return;
                }

                var info = clSyncCommand.GetServerInfo(meta);

                LastDateUpdate = info.LastDateUpdate;
                Error = info.FirstError;
                Count = info.CountCommands;

                // Here sync only means that no error was reported; a later CheckState against a
                // reference server can overwrite this status.
                bool isSync = string.IsNullOrEmpty(Error);
                SetSyncStatus(isSync);
            }
            catch (Exception ex)
            {
                // On failure, only the date and error are reset; Count, IsSyncServer and
                // StatusSync keep their previous values.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);

                LastDateUpdate = DateTime.MinValue;
                Error = string.Empty;
            }
        }

        /// <summary>
        /// Count is not reset here, so CompareTo still sees the last loaded count.
        /// </summary>
        private void SetNotActiveLastCommand()
        {
            LastDateUpdate = DateTime.MinValue;
            Error = string.Empty;
            IsSyncServer = false;
        }

        private void SetStatusServer(bool isActive)
        {
            StatusServer = isActive
                ? Resources.SyncResultServerVm_IsActive
                : Resources.SyncResultServerVm_IsNotActive;
        }

        private void SetSyncStatus(bool isSync)
        {
            IsSyncServer = isSync;

            StatusSync = isSync
                ? Resources.SyncResultServerVm_IsSync
                : Resources.SyncResultServerVm_IsNotSync;
        }

        #endregion

        private string GetVersion()
        {
            // Strips one trailing ".0", e.g. "2.1.0" becomes "2.1" and "2.0.0" becomes "2.0"; null
            // or other values are returned unchanged.
            const string cvPostFix = ".0";

            string version = _server.Version;
            if (version != null 
                && version.EndsWith(".") == false 
                && version.EndsWith(cvPostFix))
                    version = version.Substring(0, version.Length - cvPostFix.Length);

            return version;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            _eventProducer.Dispose();
        }

        #endregion

        #region Implementation of IComparable<in ISyncResultServerVm>

        /// <summary>
        /// Orders by the command count first, then by the last update date when the counts are equal.
        /// </summary>
        public int CompareTo(ISyncResultServerVm other)
        {
            // Example: counts 5 and 3 give 1; equal counts with a later date give 1; equal count
            // and date give 0; anything else gives -1. other must be non-null.
            if (Count > other.Count || (Count == other.Count && LastDateUpdate > other.LastDateUpdate))
                return 1;
            
            if(Count == other.Count && LastDateUpdate == other.LastDateUpdate)
                return 0;

            return -1;
        }

        #endregion
    }
}
