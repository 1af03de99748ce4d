/*
 * Manages the stored configuration records of server nodes. It loads records and attaches their
 * integration and retranslator child settings, and it overrides the base class hooks so that
 * adding, updating or removing a record cascades to the children and to related services. It also
 * raises node events and can restart the application. Several members compare records against the
 * shared ServerNodeParameters.CurrentServer to tell the local node from remote ones. The static
 * _restartRequested flag and the server cache are shared state across calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Nodes;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Configs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Settings;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.Restart.Dispatcher;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.DataCaching;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Wcf;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs {
    internal class ConfigServerImp :
        BusinessLogicBaseImp<MarshalConfigServer, IConfigServerRepository, IValidator<MarshalConfigServer>>,
        IConfigServerImp, IConfigServerFacade, IConfigServerUpdate {

        /// <summary>
        /// These collaborators are resolved from the service container once, when the instance is
        /// constructed, and then reused for every call.
        /// </summary>
        private readonly IConfigIntegrationImp _configIntegrationImp = IoCServiceServer.Instance.Get<IConfigIntegrationImp>();
        private readonly IConfigRetranslatorImp _configRetranslatorImp = IoCServiceServer.Instance.Get<IConfigRetranslatorImp>();
        private readonly IServerIdentificatorSettingsRepository _serverIdentificatorRepository = IoCServiceServer.Instance.Get<IServerIdentificatorSettingsRepository>();
        private readonly ServerNodeParameters _serverNodeParameters = ServerNodeParameters.Instance;

        /// <summary>
        /// Builds the endpoint section for this node. It returns null when no record matches the
        /// local server id. The lock on the repository keeps concurrent callers from registering an
        /// id or resetting the IP at the same time.
        /// </summary>
        public MainServerConfigurationSection GetCurrentConfiguration() {
            lock (_repository) {
                // On the first run no identifier is stored yet, so one is created and persisted
                // here. The lookup below then uses a stable server id.
                MarshalNodeSettings identificator = RegisterIfNotExistServerId();

                MarshalConfigServer configCurrentServer = GetByServerId(identificator.ServerId);

                if (configCurrentServer == null) {
                    return null;
                }

                // Runs before the copy so that an IP that no longer exists on this machine is
                // first replaced by the default IP and saved. The section then carries the
                // corrected address.
                CheckNetworkIp(configCurrentServer);

                var config = new MainServerConfigurationSection();

                config.ServerEndpoint.Ip = configCurrentServer.IP;
                config.ServerEndpoint.Port = configCurrentServer.Port;
                config.ServerEndpoint.Protocol = configCurrentServer.Protocol;

                config.TcpIntegration.Protocol = "net.tcp";
                // FillData has already overwritten the integration IPs with the server IP, so the
                // TCP and HTTP integration endpoints use the node's own address.
                config.TcpIntegration.Ip = configCurrentServer.ConfigIntegration.TcpIp;
                config.TcpIntegration.Port = configCurrentServer.ConfigIntegration.TcpPort;
                config.TcpIntegration.IsEnabled = configCurrentServer.ConfigIntegration.TcpIsEnabled;

                config.HttpIntegration.Protocol = "http";
                config.HttpIntegration.Ip = configCurrentServer.ConfigIntegration.HttpIp;
                config.HttpIntegration.Port = configCurrentServer.ConfigIntegration.HttpPort;
                config.HttpIntegration.IsEnabled = configCurrentServer.ConfigIntegration.HttpIsEnabled;

                config.Retranslator.Ip = configCurrentServer.ConfigRetranslator.IP;
                config.Retranslator.Port = configCurrentServer.ConfigRetranslator.Port;
                config.Retranslator.Protocol = configCurrentServer.ConfigRetranslator.Protocol;

                config.Retranslator.LowestUdpMulticastAddress = configCurrentServer.ConfigRetranslator.LowestUdpMulticastAddress;
                config.Retranslator.HighestUdpMulticastAddress = configCurrentServer.ConfigRetranslator.HighestUdpMulticastAddress;

                return config;
            }
        }

        /// <summary>
        /// Works on the live CurrentServer instance rather than a fresh load, so FillData mutates
        /// the shared object in place.
        /// </summary>
        public MarshalConfigServer Fill() {
            MarshalConfigServer configCurrentServer = _serverNodeParameters.CurrentServer;

            if (configCurrentServer != null) {
                FillData(configCurrentServer);
            }

            return configCurrentServer;
        }

        public MarshalConfigServer GetByServerId(string serverId) {
            MarshalConfigServer configCurrentServer = _repository.GetByServerId(serverId);

            if (configCurrentServer != null) {
                FillData(configCurrentServer);
            }

            return configCurrentServer;
        }

        /// <summary>
        /// Identity is a new GUID string, while Guid comes from the settings repository. Saving it
        /// makes every later Load return the same ServerId.
        /// </summary>
        public MarshalNodeSettings RegisterIfNotExistServerId() {
            MarshalNodeSettings identificator = _serverIdentificatorRepository.Load();

            if (identificator == null) {
                identificator = new MarshalNodeSettings {
                    IsCreated = true,
                    Guid = _serverIdentificatorRepository.Guid,
                    ServerId = System.Guid.NewGuid().ToString()
                };

                _serverIdentificatorRepository.Save(identificator);
            }

            return identificator;
        }

        public List<MarshalConfigServer> GetByConfigSystem(System.Guid guidConfigSystem) {
            List<MarshalConfigServer> list = _repository.GetByConfigSystem(guidConfigSystem);

            foreach (MarshalConfigServer item in list) {
                FillData(item);
            }

            return list;
        }

        public List<MarshalConfigServer> GetWithoutConfigSystem() {
            // Runs the discovery task synchronously, from the current server's point of view, and
            // returns its list as is, without FillData.
            FindServerWithoutConfigurationResult result = FindServerWithoutConfigurationTask.RunSync(_serverNodeParameters.CurrentServer.ServerId);
            return result.Servers;
        }

        public void Restart() {
            RestartApplication();
        }

        public bool IsExist(System.Guid guid) {
            return _repository.IsExist(guid);
        }

        public bool HasAnyChannels(MarshalConfigServer server, List<System.Guid> list) {
            // The channel service is resolved on each call instead of being held in a field.
            IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
            return _channelImp.HasAnyChannels(server, list);
        }

        public List<MarshalConfigServer> GetAllWithDevice() {
            List<MarshalConfigServer> servers = _repository.GetAllWithDevice();

            foreach (MarshalConfigServer server in servers) {
                FillData(server);
            }

            return servers;
        }

        /// <summary>
        /// Changes only the endpoint of a stored record. The update is skipped when the server is
        /// unknown or its IP is unchanged. For example, with the same IP and the port going from
        /// 8080 to 9090, it returns without saving.
        /// </summary>
        public void Update(string serverId, string ip, ushort port) {
            MarshalConfigServer server = _repository.GetByServerId(serverId);

            if (server == null || server.IP.Equals(ip)) {
                return;
            }

            server.IP = ip;
            server.Port = port;

            // The record is marked as edited before Save so that the base class takes the update
            // path and runs the hooks below.
            server.SetEdited();
            Save(server);
        }

        /// <summary>
        /// Normalizes the protocol before persisting. The value is lowercased, and any value that
        /// is a substring of "net.tcp" becomes "net.tcp". For example, "TCP" becomes "tcp", which
        /// is contained, so it is stored as "net.tcp". "http" is not contained and stays "http".
        /// </summary>
        protected override void BeforeSave(MarshalConfigServer mEntity) {
            mEntity.Protocol = mEntity.Protocol.ToLower();

            if ("net.tcp".Contains(mEntity.Protocol)) {
                mEntity.Protocol = "net.tcp";
            }

            // Children missing on the incoming object are loaded from storage, because the Add and
            // Update hooks save them unconditionally.
            if (mEntity.ConfigIntegration == null) {
                mEntity.ConfigIntegration = _configIntegrationImp.GetByServerConfig(mEntity.Guid);
            }

            if (mEntity.ConfigRetranslator == null) {
                mEntity.ConfigRetranslator = _configRetranslatorImp.GetByServerConfig(mEntity.Guid);
            }

            // Automatic synchronization is switched off while a deletion proceeds.
            // RemoveEntityInternal turns it back on in its finally block.
            if (mEntity.IsDeleted) {
                IoCServiceServer.Instance.Get<IAutoSyncManager>().IsEnable = false;
            }
        }

        protected override void AddEntityInternal(MarshalConfigServer mEntity) {
            // The local node's IP is checked against the machine's current addresses before the
            // first write, so a stale address is never stored.
            ResetNetworkIp(mEntity);

            _repository.Create(mEntity);

            // Children are saved as new rows linked to this record's Guid.
            mEntity.ConfigIntegration.SetCreated();
            mEntity.ConfigIntegration.ConfigServerGuid = mEntity.Guid;

            mEntity.ConfigRetranslator.SetCreated();
            mEntity.ConfigRetranslator.ConfigServerGuid = mEntity.Guid;

            _configIntegrationImp.Save(mEntity.ConfigIntegration);
            _configRetranslatorImp.Save(mEntity.ConfigRetranslator);

            // Add events are raised only for remote nodes, and only when the event holder exists.
            if (!mEntity.Equals(_serverNodeParameters.CurrentServer) && EventHolder.Instance != null) {
                var serverAddRemoveEvent = new ServerAddRemoveEvent(mEntity, ConfigServerState.Add);
                EventHolder.Instance.RaiseEvent(serverAddRemoveEvent);
            }
        }

        /// <summary>
        /// For the local node, the previous state is read before the repository write. This lets
        /// the display name and the network settings be compared afterwards. Remote nodes skip the
        /// comparison entirely.
        /// </summary>
        protected override void UpdateEntityInternal(MarshalConfigServer mEntity) {
            MarshalConfigServer oldConfigServer = null;

            if (mEntity.Equals(_serverNodeParameters.CurrentServer)) {
                oldConfigServer = GetByGuid(mEntity.Guid);
            }

            ResetNetworkIp(mEntity);

            _repository.Update(mEntity);

            _configIntegrationImp.Save(mEntity.ConfigIntegration);
            _configRetranslatorImp.Save(mEntity.ConfigRetranslator);

            // A changed display name notifies listeners. A changed endpoint, retranslator or
            // integration setting schedules a restart.
            if (oldConfigServer != null) {

                if (oldConfigServer.DisplayName != mEntity.DisplayName) {
                    var nodeChangedEvent = new NodeDataChanged(mEntity);
                    EventHolder.Instance.RaiseEvent(nodeChangedEvent);
                }

                RestartApplication(oldConfigServer, mEntity);
            }
        }

        /// <summary>
        /// Removing a remote node deletes its children, devices, auto-login entries, archive
        /// settings and record, along with its holder entry and sync commands. It then asks that
        /// node to clear its configuration. Removing the local node never deletes it: it is moved
        /// back to the default configuration system and a restart is queued.
        /// </summary>
        protected override void RemoveEntityInternal(MarshalConfigServer mEntity) {
            try {
                if (!mEntity.Equals(_serverNodeParameters.CurrentServer)) {
                    mEntity.ConfigIntegration.SetDeleted();
                    mEntity.ConfigRetranslator.SetDeleted();
                    _configIntegrationImp.Save(mEntity.ConfigIntegration);
                    _configRetranslatorImp.Save(mEntity.ConfigRetranslator);

                    IDeviceImp _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();

                    _deviceImp.RemoveDevices(_deviceImp.GetDeviceByServerId(mEntity.ServerId));

                    IAutoLoginClientImp autoLoginClientImp = IoCServiceServer.Instance.Get<IAutoLoginClientImp>();
                    autoLoginClientImp.RemoveForServer(mEntity.ServerId);

                    IArchiveSettingsImp _archiveSettingsImp = IoCServiceServer.Instance.Get<IArchiveSettingsImp>();
                    MarshalArchiveSettings archiveSettings =
                        _archiveSettingsImp.GetForServer(mEntity.Guid);

                    if (archiveSettings != null) {
                        archiveSettings.SetDeleted();
                        _archiveSettingsImp.Save(archiveSettings);
                    }

                    _repository.Delete(mEntity);

                    // The metadata is read before it is deleted from the holder, because the
                    // uninstall call below needs it to reach the remote node.
                    ServerMetadata serverItem = ServerHolder.Instance.Get(mEntity.ServerId);
                    ServerHolder.Instance.Delete(mEntity.ServerId);

                    IoCServiceServer.Instance.Get<IAutoSyncManager>().RemoveCommandsFromServer(mEntity.ServerId);
                    IoCServiceServer.Instance.Get<ICleanConfigurationServiceImp>().CleanDbAsync(mEntity.ServerId, false);
                    // The remote node may be offline. A failed ClearConfig is only logged, so
                    // local removal still succeeds.
                    try {
                        IUnistallFromConfigFacade service =
                            GARVOLIX.TaskServer.Wcf.TaskServerNodeManager.GetUnistallFromConfigFacade(serverItem);
                        service.ClearConfig();
                    }
                    catch (System.Exception e) {
                        Logger.Debug(string.Format(TaskServer.Core.Resource.ConfigServerImp_ErrorDecommissioningServer, mEntity.Url));
                        Logger.Debug(e.Message);
                        Logger.Debug(e.StackTrace);
                    }
                }
                else {
                    Logger.Error(TaskServer.Core.Resource.ConfigServerImp_DecommissioningServer);
                    mEntity.ConfigSystemGuid = _serverNodeParameters.CommonParameters.DefaultConfigSystem;
                    _repository.Update(mEntity);

                    // The restart goes through the global sync locker, which runs it now or queues
                    // it behind a running synchronization.
                    System.Action post = () => RestartApplication();
                    SyncGlobalLocker.ExecuteOrQueue(post);
                }
            }
            finally {
                // Runs even when removal throws. Remote removals always announce themselves, and
                // auto sync is re-enabled in every case, undoing BeforeSave.
                if (!mEntity.Equals(_serverNodeParameters.CurrentServer) && EventHolder.Instance != null) {
                    var serverAddRemoveEvent = new ServerAddRemoveEvent(mEntity, ConfigServerState.Remove);
                    EventHolder.Instance.RaiseEvent(serverAddRemoveEvent);
                }

                IoCServiceServer.Instance.Get<IAutoSyncManager>().IsEnable = true;
            }
        }

        /// <summary>
        /// Saving the local node reloads the shared node parameters so running components see the
        /// new values.
        /// </summary>
        protected override void AfterSave(MarshalConfigServer mEntity) {
            if (mEntity.Equals(_serverNodeParameters.CurrentServer)) {
                _serverNodeParameters.LoadConfiguration(mEntity);
            }
        }

        /// <summary>
        /// With isLoadChild false, the children already attached are kept. In both cases the
        /// children's IPs are overwritten from the server's IP, so callers never see a separately
        /// stored child IP.
        /// </summary>
        protected override void FillData(MarshalConfigServer mEntity, bool isLoadChild = true) {
            if (mEntity == null) {
                return;
            }

            if (isLoadChild) {
                mEntity.ConfigIntegration = _configIntegrationImp.GetByServerConfig(mEntity.Guid);
                mEntity.ConfigRetranslator = _configRetranslatorImp.GetByServerConfig(mEntity.Guid);
            }

            if (mEntity.ConfigIntegration != null) {
                mEntity.ConfigIntegration.HttpIp = mEntity.IP;
                mEntity.ConfigIntegration.TcpIp = mEntity.IP;
            }

            if (mEntity.ConfigRetranslator != null) {
                mEntity.ConfigRetranslator.IP = mEntity.IP;
            }

            // Only the local node reports the running version, because remote versions are not
            // known here. This dereferences CurrentServer, so it must already be set.
            if (mEntity.ServerId == _serverNodeParameters.CurrentServer.ServerId) {
                mEntity.Version = ServerVersionHelper.GetVersion();
            }

            FillServerIps(mEntity);
        }

        /// <summary>
        /// Decides whether a change to the local node needs a restart. Any difference in the
        /// endpoint IP, port or protocol is enough. So is any difference in a retranslator or
        /// integration field, but only when both the old and new child objects exist.
        /// </summary>
        private void RestartApplication(MarshalConfigServer oldEntity, MarshalConfigServer newEntity) {
            if (oldEntity == null || newEntity == null) {
                return;
            }

            bool isRestartApp = oldEntity.IP.Equals(newEntity.IP) == false || oldEntity.Port.Equals(newEntity.Port) == false ||
                                oldEntity.Protocol.Equals(newEntity.Protocol) == false;

            MarshalConfigRetranslator oldRetranslator = oldEntity.ConfigRetranslator;
            MarshalConfigRetranslator newRetranslator = newEntity.ConfigRetranslator;

            if (oldRetranslator != null && newRetranslator != null && (oldRetranslator.IP.Equals(newRetranslator.IP) == false ||
                    oldRetranslator.Port.Equals(newRetranslator.Port) == false ||
                    oldRetranslator.Protocol.Equals(newRetranslator.Protocol) == false ||
                    oldRetranslator.LowestUdpMulticastAddress.Equals(newRetranslator.LowestUdpMulticastAddress) == false ||
                    oldRetranslator.HighestUdpMulticastAddress.Equals(newRetranslator.HighestUdpMulticastAddress) == false)) {
                isRestartApp = true;
            }

            MarshalConfigIntegration oldIntegration = oldEntity.ConfigIntegration;
            MarshalConfigIntegration newIntegration = newEntity.ConfigIntegration;

            if (oldIntegration != null && newIntegration != null && (oldIntegration.HttpIsEnabled.Equals(newIntegration.HttpIsEnabled) == false ||
                    oldIntegration.HttpIp.Equals(newIntegration.HttpIp) == false ||
                    oldIntegration.HttpPort.Equals(newIntegration.HttpPort) == false ||
                    oldIntegration.TcpIsEnabled.Equals(newIntegration.TcpIsEnabled) == false ||
                    oldIntegration.TcpIp.Equals(newIntegration.TcpIp) == false ||
                    oldIntegration.TcpPort.Equals(newIntegration.TcpPort) == false)) {
                isRestartApp = true;
            }

            if (isRestartApp) {
                // UDP discovery listeners are closed first so their sockets are released before
                // the process restarts.
                IEnumerable<UdpDiscoveryNodeItem> holders = ServiceHolder.Instance.OfType<UdpDiscoveryNodeItem>();

                foreach (UdpDiscoveryNodeItem holder in holders) {
                    holder.Close();
                }

                // The restart is delayed by the default 20000 ms on a background task, so the
                // current save can complete and reply.
                RestartApplication(true);
            }
        }

        /// <summary>
        /// This flag is static, so it is shared by every instance. Once set, nothing here clears
        /// it, so at most one restart is triggered per process.
        /// </summary>
        private static bool _restartRequested = false;
        private void RestartApplication(bool isAwaitBeforeRestart = false, int awaitInterval = 20000) {
            RestartDispatcher restartDispatcher = RestartDispatcher.GetInstance();

            // When no dispatcher or restart program is available, the method returns without
            // setting the flag, so a later call can still request a restart.
            if (restartDispatcher == null) {
                return;
            }

            IRestartProgram restartProgram = restartDispatcher.RestartProgram;

            if (restartProgram == null) {
                return;
            }

            if (_restartRequested) {
                return;
            }

            _restartRequested = true;

            if (isAwaitBeforeRestart == false) {
                restartProgram.Execute();
            }
            else {
                // The delayed path sleeps on a pool thread and does not block the caller.
                System.Threading.Tasks.Task.Factory.StartNew(() => {
                    System.Threading.Thread.Sleep(awaitInterval);
                    restartProgram.Execute();
                });
            }
        }

        private bool ResetNetworkIp(MarshalConfigServer configCurrentServer) {
            if (configCurrentServer == null || configCurrentServer.IP == _serverNodeParameters.DefaultIpServer || configCurrentServer.ServerId != _serverNodeParameters.CurrentServer.ServerId) {
                return false;
            }

            List<string> networkIpAddresses = IPAddressExtensions.GetAllExternalNetworkAddress();

            bool isResetNetworkIp = !networkIpAddresses.Contains(configCurrentServer.IP);
            if (isResetNetworkIp) {
                configCurrentServer.IP = _serverNodeParameters.DefaultIpServer;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Persists a reset made by ResetNetworkIp directly through the repositories, bypassing
        /// Save and its hooks. It therefore copies the default IP into both children itself and
        /// calls AfterSave by hand to refresh the node parameters.
        /// </summary>
        private void CheckNetworkIp(MarshalConfigServer configCurrentServer) {
            if (ResetNetworkIp(configCurrentServer)) {
                configCurrentServer.SetEdited();
                _repository.Update(configCurrentServer);

                if (configCurrentServer.ConfigIntegration != null) {
                    configCurrentServer.ConfigIntegration.HttpIp = _serverNodeParameters.DefaultIpServer;
                    configCurrentServer.ConfigIntegration.TcpIp = _serverNodeParameters.DefaultIpServer;

                    configCurrentServer.ConfigIntegration.SetEdited();
                    _configIntegrationImp.Save(configCurrentServer.ConfigIntegration);
                }

                if (configCurrentServer.ConfigRetranslator != null) {
                    configCurrentServer.ConfigRetranslator.IP = _serverNodeParameters.DefaultIpServer;
                    configCurrentServer.ConfigRetranslator.SetEdited();
                    _configRetranslatorImp.Save(configCurrentServer.ConfigRetranslator);
                }

                AfterSave(configCurrentServer);
            }
        }

        /// <summary>
        /// Local addresses are cached for 60 seconds under one shared key, each paired with its
        /// subnet mask. The local branch is also taken while the current server has an empty Guid,
        /// meaning it is not yet stored. Remote nodes are cached per server id for only 5 seconds.
        /// </summary>
        private void FillServerIps(MarshalConfigServer mEntity) {
            List<MarshalServerIp> serverIps;

            MarshalConfigServer currServer = _serverNodeParameters.CurrentServer;

            if (mEntity.Equals(currServer) || currServer.Guid == System.Guid.Empty) {
                serverIps = _serverCache.GetOrAdd(
                    "ConfigServerImp_ServerIps",
                    (key) => IPAddressExtensions.GetAllExternalNetworkAddress()
                                .Select(ip => new MarshalServerIp(ip, IPAddressExtensions.GetSubnetMask(ip)))
                                .ToList(),
                        
                        System.TimeSpan.FromSeconds(60));

                mEntity.ServerIps = serverIps;
            }
            else {
                string key = "ConfigServerImp_FillServerIps_" + mEntity.ServerId;

                mEntity.ServerIps = _serverCache.GetOrAdd(
                    key,
                    (x) => GetRemoteServerIps(mEntity.ServerId, currServer.ServerId),
                    System.TimeSpan.FromSeconds(5));
            }
        }

        /// <summary>
        /// Queries a remote node for its own address list, passing this node's server id. An
        /// unknown or inactive node yields an empty list.
        /// </summary>
        private List<MarshalServerIp> GetRemoteServerIps(string remoteServerId, string currServerId) {
            ServerMetadata serverItem = ServerHolder.Instance.Get(remoteServerId);

            if (serverItem != null && serverItem.IsActive) {
                try {
                    var serverNetwork = ServerNodeManager.GetServerNetwork(serverItem);

                    MarshalServerData data = serverNetwork.GetData(currServerId);

                    return data.Server.ServerIps;
                }
                catch (System.Exception ) {
                    return new List<MarshalServerIp> {new MarshalServerIp(serverItem.Address, string.Empty)};
                }
            }
            else {
                return new List<MarshalServerIp>();
            }
        }
    }
}
