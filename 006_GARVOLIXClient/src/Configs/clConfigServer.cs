using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// The client's face of one server of the configuration system (MarshalConfigServer): its
    /// address, the address the client reaches it at, and whether it answered the last check.
    /// </summary>
    public class clConfigServer : clObject
    {
        private List<MarshalServerIp> _serverIps = new List<MarshalServerIp>();

        public Guid ConfigSystemGuid { get; set; }

        public string Protocol { get; set; }

        /// <summary>
        /// The address stored in the configuration (may be 0.0.0.0: all interfaces).
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// The address this client reached the server at; empty when the server came from the
        /// configuration only.
        /// </summary>
        public string IPRemote { get; set; }

        public ushort Port { get; set; }

        public string ServerId { get; set; }

        public string DisplayName { get; set; }

        public string DisplayConfigSystemName { get; set; }

        public string Version { get; set; }

        public List<MarshalServerIp> ServerIps
        {
            get { return _serverIps; }
            set { _serverIps = value; }
        }

        public clConfigIntegration ConfigIntegration { get; set; }

        public clConfigRetranslator ConfigRetranslator { get; set; }

        /// <summary>
        /// Whether the server answered the last check.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The server's address: the one the client reached it at when known, else the configured
        /// one (a server listening on 0.0.0.0 is reached through its interface in the client's
        /// subnet).
        /// </summary>
        public string Url
        {
            get
            {
                if (!string.IsNullOrEmpty(IPRemote))
                {
                    return WCFAutomationHelper.GetServerUri(Protocol, IPRemote, Port);
                }
                return WCFAutomationHelper.GetServerUri(Protocol, IP, Port, ServerIps);
            }
        }

        public clConfigServer()
        {
        }

        public clConfigServer(MarshalConfigServer mConfigServer)
        {
            Update(mConfigServer);
        }

        /// <summary>
        /// Reloads the server's record from the configuration server by its Guid.
        /// </summary>
        public override void LoadProperties()
        {
            var mConfigServer = ProcessManager.GetConfigServerFacade().GetByGuid(Guid);
            if (mConfigServer != null)
            {
                Update(mConfigServer);
            }
        }

        private void Update(MarshalConfigServer mConfigServer)
        {
            Guid = mConfigServer.Guid;
            IsCreated = mConfigServer.IsCreated;
            IsEdited = mConfigServer.IsEdited;
            IsDeleted = mConfigServer.IsDeleted;
            ConfigSystemGuid = mConfigServer.ConfigSystemGuid;
            Protocol = mConfigServer.Protocol;
            IP = mConfigServer.IP;
            Port = mConfigServer.Port;
            ServerId = mConfigServer.ServerId;
            DisplayName = mConfigServer.DisplayName;
            Version = mConfigServer.Version;
            if (mConfigServer.ServerIps != null)
            {
                ServerIps = mConfigServer.ServerIps.ToList();
            }
            if (mConfigServer.ConfigIntegration != null)
            {
                ConfigIntegration = new clConfigIntegration(mConfigServer.ConfigIntegration);
            }
            if (mConfigServer.ConfigRetranslator != null)
            {
                ConfigRetranslator = new clConfigRetranslator(mConfigServer.ConfigRetranslator);
            }
        }

        public MarshalConfigServer CreateMarshal()
        {
            var mConfigServer = new MarshalConfigServer
                                    {
                                        Guid = Guid,
                                        IsCreated = IsCreated,
                                        IsEdited = IsEdited,
                                        IsDeleted = IsDeleted,
                                        ConfigSystemGuid = ConfigSystemGuid,
                                        Protocol = Protocol,
                                        IP = IP,
                                        Port = Port,
                                        ServerId = ServerId,
                                        DisplayName = DisplayName,
                                        Version = Version,
                                        ServerIps = ServerIps != null ? ServerIps.ToList() : new List<MarshalServerIp>()
                                    };
            if (ConfigIntegration != null)
            {
                mConfigServer.ConfigIntegration = ConfigIntegration.CreateMarshal();
            }
            if (ConfigRetranslator != null)
            {
                mConfigServer.ConfigRetranslator = ConfigRetranslator.CreateMarshal();
            }
            return mConfigServer;
        }

        /// <summary>
        /// Saves the server's configuration through the configuration server.
        /// </summary>
        public void Save()
        {
            Guid = ProcessManager.GetConfigServerFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        /// <summary>
        /// Checks that the server answers at its address and keeps the answer in IsActive.
        /// </summary>
        public bool IsCheckEnabled()
        {
            var ip = !string.IsNullOrEmpty(IPRemote) ? IPRemote : WCFAutomationHelper.GetServerIp(IP, ServerIps);
            IsActive = IsCheckEnabled(Protocol, ip, Port, ServerId);
            return IsActive;
        }

        /// <summary>
        /// Asks the server at the given address for its own configuration. True when it answers
        /// (and, when a server id is given, when it is that server); false when it can't be reached.
        /// </summary>
        public static bool IsCheckEnabled(string protocol, string ip, int port, string serverId)
        {
            try
            {
                var metadata = new ServerMetadata(WCFAutomationHelper.GetUri(protocol, ip, (ushort)port));
                var mConfigServer = ProcessManager.GetConfigServerFacade(metadata).Fill();
                return mConfigServer != null && (serverId == null || mConfigServer.ServerId == serverId);
            }
            catch (Exception ex)
            {
                Logger.Warn("Server {0}://{1}:{2} is not available: {3}", protocol, ip, port, ex.Message);
                return false;
            }
        }

        public static bool IsCheckEnabled(string protocol, string ip, int port)
        {
            return IsCheckEnabled(protocol, ip, port, null);
        }

        /// <summary>
        /// The server answering at the given address, as it describes itself; the host of the url
        /// becomes the address the client reaches it at.
        /// </summary>
        public static clConfigServer GetByUrl(string url)
        {
            var uri = new UriBuilder(url);
            var mConfigServer = ProcessManager.GetConfigServerFacade(new ServerMetadata(url)).Fill();
            if (mConfigServer == null)
            {
                return null;
            }
            return new clConfigServer(mConfigServer)
                       {
                           Protocol = string.IsNullOrEmpty(mConfigServer.Protocol) ? uri.Scheme : mConfigServer.Protocol,
                           IPRemote = uri.Host,
                           IsActive = true
                       };
        }

        public static clConfigServer GetByServerId(string serverId)
        {
            var mConfigServer = ProcessManager.GetConfigServerFacade().GetByServerId(serverId);
            return mConfigServer != null ? new clConfigServer(mConfigServer) : null;
        }

        public static List<clConfigServer> GetAllWithDevice()
        {
            return ProcessManager.GetConfigServerFacade().GetAllWithDevice().Select(mConfigServer => new clConfigServer(mConfigServer)).ToList();
        }

        /// <summary>
        /// The metadata the WCF clients reach the server through: the registered node when the
        /// client knows it, else one built from the server's address. A null server stays null, so
        /// the facades fall back to the main server.
        /// </summary>
        public static implicit operator ServerMetadata(clConfigServer server)
        {
            if (server == null)
            {
                return null;
            }
            return ServerHolder.Instance.Get(server.ServerId) ?? new ServerMetadata(server.Url, server.ServerId);
        }

        /// <summary>
        /// Two servers are the same when they carry the same server id.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clConfigServer;
            if (other == null)
            {
                return false;
            }
            return ReferenceEquals(this, other) || string.Equals(ServerId, other.ServerId);
        }

        public override int GetHashCode()
        {
            return ServerId == null ? 0 : ServerId.GetHashCode();
        }
    }
}
