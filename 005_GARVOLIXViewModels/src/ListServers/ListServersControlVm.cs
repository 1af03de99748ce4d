/*
 * Keeps a UI-bound list of configuration servers for the current configuration system in step with
 * server events and perimeter changes, and tracks which server is selected. Initialization
 * rebuilds the list from the configuration system and then picks a selection. The event handlers
 * add, remove, update or refresh entries while holding a lock on the subscription object, so they
 * do not interleave with each other or with Initialization. Perimeter additions skip that lock and
 * are posted to the UI thread. Dispose detaches both event sources.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.ListServers
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
    /// <summary>
    /// Модель представления, используемая для представления данных сервера конфигурации.
    /// </summary>
    public class ListServersControlVm : ViewModelBase, IListServersControlVm, IEventConsumer, IDisposable
    {
        /// <summary>
        /// Written from event callbacks as well as from the UI, so every change goes through this
        /// single instance.
        /// </summary>
        readonly AsyncObservableCollection<clConfigServer> _servers = new AsyncObservableCollection<clConfigServer>();
        /// <summary>
        /// Makes Initialization run once until ResetInitialization clears it; it is set before any
        /// work, so an early return still leaves it set.
        /// </summary>
        private bool _isInitialization;
        /// <summary>
        /// Subscription handle that also serves as the lock object for Initialization and the event
        /// handlers.
        /// </summary>
        readonly EventSubscription _eventProducer;

        /// <summary>
        /// Конструктор, инициализивующий экземпляр класса <see cref="ListServersControlVm"/>.
        /// </summary>
        public ListServersControlVm()
        {
            // The subscription and the perimeter handler are released in Dispose.
            _eventProducer = EventProducer.Instance.Subscribe(this);
            // Field initializers run before the constructor body, so _systemPerimeters is already
            // assigned although it is declared further down.
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
        }

        void RaiseSelectedServer()
        {
            if (OnSelectedServerChanged != null) OnSelectedServerChanged(this, EventArgs.Empty);
        }

        // Периметр системы.
        readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        /// <summary>
        /// Коллекция серверов конфигурации.
        /// </summary>
        public AsyncObservableCollection<clConfigServer> Servers
        {
            get { return _servers; }
        }

        private clConfigServer _selectedServer;

        /// <summary>
        /// Выбранный в данный момент сервер конфигурации.
        /// </summary>
        public clConfigServer SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                // Null is ignored, so the selection can only be cleared through ResetSelected,
                // which raises no notification.
                if (value == null) return;
                // PropertyChanged is always raised, but OnSelectedServerChanged fires only when
                // clConfigServer.Equals reports a different server, e.g. not when
                // ServerDataChangedExecute assigns an equal fresh copy.
                bool needToRaiseEvent = !value.Equals(SelectedServer);
                _selectedServer = value;
                RaisePropertiesChanged("SelectedServer");
                if (needToRaiseEvent) RaiseSelectedServer();
            }
        }

        private bool _isEnabled = true;
        /// <summary>
        /// Доступен ли список серверов для выбора.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertiesChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Сбросить метку инициализации.
        /// </summary>
        public void ResetInitialization()
        {
            _isInitialization = false;
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Initialization()
        {
            if (_isInitialization) return;
            _isInitialization = true;
            lock (_eventProducer)
            {
                // If the configuration server is selected but currently inactive, the rebuild is
                // skipped and the list and selection stay as they are.
                if (SelectedServer != null &&
                    SelectedServer.ServerId == ClientParameters.ConfigurationServerId)
                {
                    if (!ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId).IsActive) return;
                }
                // When the configuration system cannot be found, the list is left empty and the
                // selection is untouched.
                if (!ResetList()) return;
                SetSelected();
            }
        }

        /// <summary>
        /// Событие, возникающее при изменении выбранного в данный момент сервера конфигурации.
        /// </summary>
        public event EventHandler OnSelectedServerChanged;

        /// <summary>
        /// Сброс выбранного элемента.
        /// </summary>
        public void ResetSelected()
        {
            // Bypasses the setter, so no notification or event is raised; the next SetSelected
            // then falls back to ConfigurationServerId.
            _selectedServer = null;
        }

        #region INodeSystemPerimeter members

        void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
            var eventChanged = e.EventChanged;
            // Only additions are handled here, so a removed perimeter device leaves its server in
            // the list.
            if (eventChanged == null ||
                eventChanged.State != PerimeterState.Add) return;
            var newServer = new clConfigServer(eventChanged.Device.Server);
            // The duplicate check uses Equals and runs outside the lock before the add is posted
            // to the UI thread.
            if (!Servers.Any(server => server.Equals(newServer)))
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => Servers.Add(newServer), true);
            }
        }

        #endregion

        #region IEventConsumer members

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Each Consume call passes the event to the matching handler when its type fits.
            eventData.Consume<ServerAddRemoveEvent>(ServerAddRemoveExecute, true);
            eventData.Consume<NodeDataChanged>(ServerDataChangedExecute, true);
            eventData.Consume<NodeStateChanged>(ServerNodeStateExecute, true);
        }

        private void ServerAddRemoveExecute(ServerAddRemoveEvent eventData)
        {
            lock (_eventProducer)
            {
                var server = new clConfigServer(eventData.Server);
                // Matches by ServerId, not by Equals, so an updated copy of a known server is
                // treated as already present.
                var currentElement = Servers.FirstOrDefault(serv => serv.ServerId.Equals(server.ServerId));
                switch (eventData.State)
                {
                    case ConfigServerState.Add:
                        if (currentElement == null)
                        {
                            Servers.Add(server);
                        }
                        break;
                    case ConfigServerState.Remove:
                        if (currentElement != null)
                        {
                            Servers.Remove(currentElement);
                            // The removed server's id is no longer in the list, so SetSelected
                            // falls back to the first active server, then to the first one.
                            if (currentElement.Equals(SelectedServer))
                            {
                                SetSelected();
                            }
                        }
                        break;
                    default:
                        // Any state other than Add or Remove throws.
                        throw new NotImplementedException();
                }
            }
        }

        private void ServerNodeStateExecute(NodeStateChanged eventData)
        {
            lock (_eventProducer)
            {
                // When the configuration server itself becomes active, the whole list is rebuilt
                // and the selection is re-resolved instead of updating a single entry.
                if (eventData.ServerId == ClientParameters.ConfigurationServerId &&
                    ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId).IsActive)
                {
                    if (!ResetList()) return;
                    SetSelected();
                    return;
                }
                var currentElement = Servers.FirstOrDefault(serv => serv.ServerId.Equals(eventData.ServerId));
                if (currentElement != null)
                {
                    // A server already in the list only has its activity flag updated.
                    currentElement.IsActive = eventData.IsActive;
                    return;
                }
                // An unknown server is added only when it is active and its configuration can be
                // found by id.
                if (eventData.IsActive)
                {
                    var config = clConfigServer.GetByServerId(eventData.ServerId);
                    if (config != null)
                    {
                        Servers.Add(config);
                    }
                }
            }
        }

        private void ServerDataChangedExecute(NodeDataChanged eventData)
        {
            lock (_eventProducer)
            {
                var server = new clConfigServer(eventData.Server);
                var currentElement = Servers.FirstOrDefault(serv => serv.ServerId.Equals(server.ServerId));
                if (currentElement == null)
                {
                    Servers.Add(server);
                    return;
                }
                // The selection is replaced with the fresh instance so bindings see the new data.
                if (SelectedServer != null && server.ServerId.Equals(SelectedServer.ServerId))
                {
                    SelectedServer = server;
                }
                // Only DisplayName is copied into the existing list entry; its other fields keep
                // their old values.
                currentElement.DisplayName = server.DisplayName;
            }
        }

        #endregion

        public void Dispose()
        {
            _systemPerimeters.OnPerimeterChanged -= _systemPerimeters_OnPerimeterChanged;
            // Ends the event subscription created in the constructor.
            _eventProducer.Dispose();
        }

        private bool ResetList()
        {
            // Clearing comes before the lookup, so a missing configuration system leaves the list
            // empty.
            Servers.Clear();
            var system = clConfigSystem.GetByGuid(ClientParameters.CurrentConfigSystem, null);
            if (system == null)
            {
                return false;
            }
            foreach (var serv in system.ConfigServers)
            {
                // Called on each server before it is added; its return value is not used.
                serv.IsCheckEnabled();
                Servers.Add(serv);
            }
            return true;
        }

        private void SetSelected()
        {
            // если ничего не выбрано, выбираем первый сервер конфигурации
            string currentServerId = SelectedServer != null
                ? SelectedServer.ServerId
                : ClientParameters.ConfigurationServerId;
            // Example: if the selected id "B" is no longer in the list, the first active server is
            // taken, or else the first server. If the list is empty the result is null, which the
            // setter ignores, so the old selection remains.
            var newSelected = Servers.FirstOrDefault(s => s.ServerId == currentServerId)
                              ?? Servers.FirstOrDefault(s => s.IsActive) ?? Servers.FirstOrDefault();
            SelectedServer = newSelected;
        }
    }
}
