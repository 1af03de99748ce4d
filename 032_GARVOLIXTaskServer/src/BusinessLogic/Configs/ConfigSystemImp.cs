/*
 * Manages a configuration system, which is one record that groups server configurations
 * (ConfigServers) and client entries (ConfigClients), on top of a generic business-logic base that
 * has a repository and a validator. At startup, RegisterConfigurationIfNotExist makes sure this
 * server has a server id and a server config. If it has none, one is built from command-line
 * arguments plus defaults, saved into a named or default config system, and then loaded into
 * ServerNodeParameters. The overridden save hooks compare incoming child lists with the stored
 * ones and write the children through the config server and config client services. AfterSave
 * re-registers the servers in ServerHolder. Other methods check client IPs, rename client entries
 * and probe a remote server before it is added manually.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Wcf;
using GARVOLIX.Utils.Logger;
using System.Transactions;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Implements both IConfigSystemImp and IConfigSystemFacade, so one instance serves both
    /// interfaces.
    /// </summary>
    internal class ConfigSystemImp : BusinessLogicBaseImp<MarshalConfigSystem, IConfigSystemRepository, IValidator<MarshalConfigSystem>>, IConfigSystemImp, IConfigSystemFacade
    {
        /// <summary>
        /// Resolved from the IoC container when the instance is constructed. Every server child of
        /// a config system is read and written through this service.
        /// </summary>
        private readonly IConfigServerImp _configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();
        /// <summary>
        /// Client entries are stored through this service with their IP field. That field also
        /// holds workplace names, as Save and TryRenameClient show.
        /// </summary>
        private readonly IConfigClientImp _configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();
        #region override

        /// <summary>
        /// Command-line arguments are parsed only when this server has no config yet. Once a config
        /// exists, args are ignored and the stored config is loaded as is.
        /// </summary>
        public void RegisterConfigurationIfNotExist(String[] args = null)
        {
            var tx = new Tx();
            // The whole sequence runs inside the block passed to Tx.RequiredReadUncommitted:
            // registering the id, creating and saving the config, and loading it.
            tx.RequiredReadUncommitted(() =>
            {
                try
                {
                    // The server id is registered, or fetched, first because the lookup on the
                    // next line needs it.
                    var serverId = _configServerImp.RegisterIfNotExistServerId();
                    var configServer = _configServerImp.GetByServerId(serverId.ServerId);
                    if (configServer == null)
                    {
                        var argumentParser = new ArgumentParser(args);
                        argumentParser.Parse();

                        configServer = CreateServerConfig(argumentParser, serverId.ServerId);
                        // An empty ConfigurationName places the new server in the default config
                        // system. A non-empty WorkplaceName is also registered as a client.
                        Save(argumentParser.ConfigurationName, configServer, argumentParser.WorkplaceName);
                    }
                    // Runs for both new and existing configs, so ServerNodeParameters always holds
                    // the server's config after a successful call.
                    ServerNodeParameters.Instance.LoadConfiguration(configServer);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                    // A bare throw rethrows the same exception with its original stack trace after
                    // logging.
                    throw;
                }
            });
        }

        /// <summary>
        /// Fails with a BusinessLogicException when the config system guid is unknown, so a client
        /// entry can never point at a missing system.
        /// </summary>
        public void SaveClient(Guid configSystemGuid, string clientIp)
        {
            var configSystem = GetByGuid(configSystemGuid);
            if (configSystem == null)
            {
                throw new BusinessLogicException(String.Format(Core.Resource.ConfigSystemImp_ConfigurationNotFound, configSystemGuid));
            }
            _configClientImp.Save(configSystemGuid, clientIp);
        }

        /// <summary>
        /// Registers every server of this server's config system in ServerHolder.
        /// GetCurrentConfigServer throws if this server or its system is not configured.
        /// </summary>
        public void LoadConfiguration()
        {
            var configSystem = GetCurrentConfigServer();
            ServerHolder.Instance.Register(configSystem.ConfigServers);
        }

        /// <summary>
        /// Matches the IP against the current system's clients, ignoring case. Returns false,
        /// rather than throwing, when the system cannot be found.
        /// </summary>
        public bool IsCheckClient(string ip)
        {
            var configSystem = GetByGuid(ServerNodeParameters.Instance.CurrentServer.ConfigSystemGuid);
            if (configSystem == null)
            {
                return false;
            }
            return configSystem.ConfigClients.Any(cc => cc.IP.Equals(ip, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every outcome is returned as a MarshalCheckManualAddServerResult, never thrown. Only a
        /// reachable server that still sits in the default config system yields success with its
        /// data.
        /// </summary>
        public MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port)
        {
            var currentConfigServer = ServerNodeParameters.Instance.CurrentServer;
            var configSystem = GetByGuid(currentConfigServer.ConfigSystemGuid);
            try
            {
                // The protocol match is a case-insensitive substring test, so "tcp" matches a
                // stored "net.tcp". The IP is compared exactly and with case sensitivity, and the
                // port is compared by equality.
                if (configSystem.ConfigServers.Any(cs => cs.Protocol.ToLower().Contains(protocol.ToLower()) && cs.IP.Equals(ip) && cs.Port == port))
                {
                    return new MarshalCheckManualAddServerResult(false, null, TaskServerResources.ConfigSystemImp_CheckManualAddServer_ExistInConfiguration);
                }

                var endpointAddress = new UriBuilder(protocol, ip, port);
                var mServerMetadata = new ServerMetadata(endpointAddress.ToString(), currentConfigServer.ServerId);
                var result = TaskServerNodeManager.GetServerNetworkFacade(mServerMetadata).GetData(currentConfigServer.ServerId);
                // A remote server whose ConfigSystemGuid differs from the default system already
                // belongs to some configuration, so it is refused.
                if (result.Server.ConfigSystemGuid != ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem)
                {
                    return new MarshalCheckManualAddServerResult(false, null, TaskServerResources.ConfigSystemImp_CheckManualAddServer_InConfiguration);
                }
                return new MarshalCheckManualAddServerResult(true, result.Server, "");
            }
            catch (EndpointNotFoundException endpointNotFoudEx)
            {
                Logger.Error(endpointNotFoudEx.Message);
                Logger.Error(endpointNotFoudEx.StackTrace);
                return new MarshalCheckManualAddServerResult(false, null, TaskServerResources.ConfigSystemImp_CheckManualAddServer_EndpointNotFoundError);
            }
            catch (CommunicationException communicationEx)
            {
                Logger.Error(communicationEx.Message);
                Logger.Error(communicationEx.StackTrace);
                return new MarshalCheckManualAddServerResult(false, null, TaskServerResources.ConfigSystemImp_CheckManualAddServer_EndpointNotFoundError);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                return new MarshalCheckManualAddServerResult(false, null, TaskServerResources.ConfigSystemImp_CheckManualAddServer_Error);
            }
        }

        /// <summary>
        /// Returns true when the old name has no entry, since there is nothing to rename. Returns
        /// false when the new name is taken. Otherwise it renames and saves the entry. Renaming
        /// "WS-1" to "ws-1" returns false, because the entry itself matches the new name when case
        /// is ignored.
        /// </summary>
        public bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName)
        {
            var configSystem = GetByGuid(ServerNodeParameters.Instance.CurrentServer.ConfigSystemGuid);
            var configClient = configSystem.ConfigClients.FirstOrDefault(cc => cc.IP.Equals(currentWorkplaceName, StringComparison.OrdinalIgnoreCase));
            if (configClient == null)
            {
                return true;
            }
            else if (configSystem.ConfigClients.Any(cc => cc.IP.Equals(newWorkplaceName, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            configClient.IP = newWorkplaceName;
            // Marks the entry edited so the client service saves it as a change.
            configClient.SetEdited();
            _configClientImp.Save(configClient);
            return true;
        }

        #endregion

        #region Action with children

        /// <summary>
        /// Stamps each child with the parent guid. For a config system already stored, it then
        /// reconciles the incoming children with the stored ones. With stored servers {A,B} and
        /// incoming {B,C}, C is flagged created, and A is flagged deleted and appended, giving
        /// {B,C,A}.
        /// </summary>
        protected override void BeforeSave(MarshalConfigSystem mEntity)
        {
            foreach (var mConfigServer in mEntity.ConfigServers)
            {
                mConfigServer.ConfigSystemGuid = mEntity.Guid;
            }

            foreach (var mConfigClient in mEntity.ConfigClients ?? new List<MarshalConfigClient>())
            {
                mConfigClient.ConfigSystemGuid = mEntity.Guid;
            }

            var currentMConfigSystem = GetByGuid(mEntity.Guid);
            if (currentMConfigSystem == null)
            {
                // A config system that is not yet stored has nothing to compare against, so only
                // the guids are stamped.
                return;
            }
            foreach (var mConfigServer in mEntity.ConfigServers.ToList())
            {
                if (mConfigServer.IsDeleted)
                {
                    // Children already marked deleted by the caller keep that state.
                    continue;
                }

                if (currentMConfigSystem.ConfigServers.All(cf => cf.Guid != mConfigServer.Guid))
                {
                    mConfigServer.IsCreated = true;
                    // A server whose guid is new to the stored system is treated as a creation,
                    // not an edit.
                    mConfigServer.ResetEdited();
                }
            }

            foreach (var mConfigServer in currentMConfigSystem.ConfigServers)
            {
                if (mEntity.ConfigServers.All(cf => cf.Guid != mConfigServer.Guid))
                {
                    mConfigServer.IsDeleted = true;
                    // Stored servers missing from the incoming list are appended as deleted, so
                    // the following save removes them.
                    mEntity.ConfigServers.Add(mConfigServer);
                }
            }

            // ConfigClients may be null here, so a fresh list is used, and the loop above skips
            // ConfigClients when it is null.
            var listConfigClient = mEntity.ConfigClients ?? new List<MarshalConfigClient>();
            foreach (var mConfigClient in currentMConfigSystem.ConfigClients)
            {
                if (listConfigClient.All(cl => cl.Guid != mConfigClient.Guid))
                {
                    mConfigClient.SetDeleted();
                    listConfigClient.Add(mConfigClient);
                }
            }
            // Writes the list back so a null ConfigClients becomes a list containing any
            // deletions.
            mEntity.ConfigClients = listConfigClient;
        }

        /// <summary>
        /// The parent is created in the repository before any child is saved, and each child gets
        /// the parent guid. Each server's integration and retranslator configs are marked created
        /// before the server is saved.
        /// </summary>
        protected override void AddEntityInternal(MarshalConfigSystem mEntity)
        {
            _repository.Create(mEntity);
            foreach (var configServer in mEntity.ConfigServers)
            {
                configServer.ConfigSystemGuid = mEntity.Guid;
            }
            foreach (var configClient in mEntity.ConfigClients)
            {
                configClient.ConfigSystemGuid = mEntity.Guid;
            }

            foreach (var config in mEntity.ConfigServers)
            {
                config.ConfigIntegration.SetCreated();
                config.ConfigRetranslator.SetCreated();
                _configServerImp.Save(config);
            }

            foreach (var configClient in mEntity.ConfigClients)
            {
                configClient.SetCreated();
                _configClientImp.Save(configClient);
            }
        }

        /// <summary>
        /// The parent is updated first. Then every child is passed to its service with the state
        /// flags it already carries, including the created and deleted flags set in BeforeSave.
        /// </summary>
        protected override void UpdateEntityInternal(MarshalConfigSystem mEntity)
        {
            _repository.Update(mEntity);

            foreach (var config in mEntity.ConfigServers)
            {
                _configServerImp.Save(config);
            }

            foreach (var configClient in mEntity.ConfigClients)
            {
                _configClientImp.Save(configClient);
            }
        }

        /// <summary>
        /// Each child's edited flag is cleared and its deleted flag set before it is saved. The
        /// parent is deleted last, after all its children.
        /// </summary>
        protected override void RemoveEntityInternal(MarshalConfigSystem mEntity)
        {
            foreach (var configServer in mEntity.ConfigServers)
            {
                configServer.ResetEdited();
                configServer.SetDeleted();
                _configServerImp.Save(configServer);
            }

            foreach (var configClient in mEntity.ConfigClients)
            {
                configClient.ResetEdited();
                configClient.SetDeleted();
                _configClientImp.Save(configClient);
            }
            _repository.Delete(mEntity);
        }

        /// <summary>
        /// After registering the saved servers, every other known server that still shows the
        /// default IP is handed to IUpdaterServerIp, with 5000 passed, to look up its address. The
        /// returned network context is not used.
        /// </summary>
        protected override void AfterSave(MarshalConfigSystem mEntity)
        {
            ServerHolder.Instance.Register(mEntity.ConfigServers);

            NetworkContext networkContext;
            foreach (var server in ServerHolder.Instance.GetAll())
            {
                if (server.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId && server.IP == ServerNodeParameters.Instance.DefaultIpServer)
                {
                    IoCServiceServer.Instance.Get<IUpdaterServerIp>().FindAndUpdateUrl(server, out networkContext, 5000);
                }
            }
        }

        /// <summary>
        /// Does nothing for null. With isLoadChild false, the child lists are left as they are.
        /// </summary>
        protected override void FillData(MarshalConfigSystem mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
            {
                return;
            }
            if (isLoadChild)
            {
                mEntity.ConfigServers = _configServerImp.GetByConfigSystem(mEntity.Guid);
                mEntity.ConfigClients = _configClientImp.GetByConfigSystem(mEntity.Guid);
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Chooses the target config system. A given name reuses the system with that name, or
        /// creates one with a fresh guid flagged created. No name selects the default system from
        /// the repository. The return value is the result of saving the server config.
        /// </summary>
        private Guid Save(string configSystemName, MarshalConfigServer configServer, string workplaceName = null)
        {
            MarshalConfigSystem configSystem;
            if (!String.IsNullOrEmpty(configSystemName))
            {
                var configSystem1 = _repository.GetByName(configSystemName)
                                    ?? new MarshalConfigSystem(ServerNodeParameters.Instance.CurrentServer)
                                    {
                                        IsCreated = true,
                                        Guid = Guid.NewGuid(),
                                        Name = configSystemName,
                                    };
                configSystem = configSystem1;
            }
            else
            {
                configSystem = _repository.GetByGuid(ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem);
            }

            // Calls the base class's single-argument Save, whose returned guid ties the server
            // config to the chosen system.
            configServer.ConfigSystemGuid = Save(configSystem);
            var savedConfig = _configServerImp.Save(configServer);
            if (!String.IsNullOrWhiteSpace(workplaceName))
            {
                // SaveClient reads the system again by guid, so the system must already be saved
                // by this point.
                SaveClient(configSystem.Guid, workplaceName);
            }
            // Makes the system's servers known to ServerHolder without waiting for
            // LoadConfiguration.
            ServerHolder.Instance.Register(configSystem.ConfigServers);
            return savedConfig;
        }

        private MarshalConfigServer CreateServerConfig(ArgumentParser argumentParser, string serverId)
        {
            var defaultServerIp = ServerNodeParameters.Instance.DefaultIpServer;
            var currentIp = GetValue(argumentParser.ServerIp, defaultServerIp);
            var mConfigServer = new MarshalConfigServer
                        {
                            IsCreated = true,
                            Guid = Guid.NewGuid(),
                            IP = currentIp,
                            Port = GetValue(argumentParser.ServerPort, 8090),
                            Protocol = GetValue(argumentParser.ServerProtocol, "net.tcp"),
                            ServerId = serverId,
                            DisplayName = argumentParser.ServerName,
                            ConfigSystemGuid = ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem,
                            ConfigIntegration = CreateConfigIntegration(argumentParser, currentIp, 8091, 8092),
                            ConfigRetranslator = CreateConfigRetranslator(argumentParser, currentIp, 60000, "net.tcp", "239.0.0.50", "239.0.0.255"),
                        };
            if (string.IsNullOrEmpty(mConfigServer.DisplayName))
            {
                mConfigServer.DisplayName = string.Format("{0}:{1}", mConfigServer.IP, mConfigServer.Port);
            }
            return mConfigServer;
        }

        /// <summary>
        /// Both endpoints reuse the server IP. Each enabled flag is true when its argument is
        /// absent, and only an explicit false disables it.
        /// </summary>
        private MarshalConfigIntegration CreateConfigIntegration(ArgumentParser argumentParser, string currentIp, ushort defaultTcpIntegrationPort, ushort defaultHttpIntegrationPort)
        {
            return new MarshalConfigIntegration
                       {
                           IsCreated = true,
                           Guid = Guid.NewGuid(),
                           TcpIp = currentIp,
                           TcpPort = GetValue(argumentParser.TcpIntegrationPort, defaultTcpIntegrationPort),
                           TcpIsEnabled = !argumentParser.TcpIntegrationIsEnabled.HasValue || argumentParser.TcpIntegrationIsEnabled.Value,
                           HttpIp = currentIp,
                           HttpPort = GetValue(argumentParser.HttpIntegrationPort, defaultHttpIntegrationPort),
                           HttpIsEnabled = !argumentParser.HttpIntegrationIsEnabled.HasValue || argumentParser.HttpIntegrationIsEnabled.Value,
                       };
        }

        /// <summary>
        /// The address and port come from the arguments when given, otherwise from the values
        /// passed in by CreateServerConfig.
        /// </summary>
        private MarshalConfigRetranslator CreateConfigRetranslator(ArgumentParser argumentParser, string currentIp, ushort defaultRetranslatorPort, string defaultProtocol, string retranslatorLowestUdpMulticastAddress, string retranslatorHighestUdpMulticastAddress)
        {
            return new MarshalConfigRetranslator
                       {
                           IsCreated = true,
                           Guid = Guid.NewGuid(),
                           IP = currentIp,
                           Port = GetValue(argumentParser.RetranslatorPort, defaultRetranslatorPort),
                           Protocol = GetValue(argumentParser.RetranslatorProtocol, defaultProtocol),
                           LowestUdpMulticastAddress = GetValue(argumentParser.RetranslatorLowestUdpMulticastAddress, retranslatorLowestUdpMulticastAddress),
                           HighestUdpMulticastAddress = GetValue(argumentParser.RetranslatorHighestUdpMulticastAddress, retranslatorHighestUdpMulticastAddress),
                       };
        }

        /// <summary>
        /// Null or empty input yields the default. A whitespace-only string is kept as given.
        /// </summary>
        private string GetValue(string valueParser, string defaultValue)
        {
            return !String.IsNullOrEmpty(valueParser) ? valueParser : defaultValue;
        }

        /// <summary>
        /// Zero means "not given" and yields the default, so port 0 can never be chosen from
        /// arguments.
        /// </summary>
        private ushort GetValue(ushort valueParser, ushort defaultValue)
        {
            return valueParser > 0 ? valueParser : defaultValue;
        }

        /// <summary>
        /// Resolves this server's id, then its server config, then the owning config system. It
        /// throws the same "not loaded" exception when either lookup finds nothing.
        /// </summary>
        private MarshalConfigSystem GetCurrentConfigServer()
        {
            var serverInfo = _configServerImp.RegisterIfNotExistServerId();
            var configServer = _configServerImp.GetByServerId(serverInfo.ServerId);
            if (configServer == null)
            {
                throw new BusinessLogicException(TaskServerResources.ConfigSystemImp_NotLoadedConfiguration);
            }
            var configSystem = GetByGuid(configServer.ConfigSystemGuid);
            if (configSystem == null)
            {
                throw new BusinessLogicException(TaskServerResources.ConfigSystemImp_NotLoadedConfiguration);
            }
            return configSystem;
        }

        #endregion
    }
}
