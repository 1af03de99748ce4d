using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.WCF;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// One server of the configuration system: its address, the addresses it listens on, and the
    /// integration and retranslator settings that belong to it.
    /// </summary>
    [Serializable]
    public class MarshalConfigServer : MarshalObject, ICloneable
    {
        #region fields

        private Guid _configSystemGuid;
        private string _protocol;
        private string _ip;
        private ushort _port;
        private string _serverId;
        private string _displayName;
        private string _version;
        private List<MarshalServerIp> _serverIps = new List<MarshalServerIp>();
        private MarshalConfigIntegration _configIntegration;
        private MarshalConfigRetranslator _configRetranslator;

        #endregion

        #region properties

        public Guid ConfigSystemGuid
        {
            get { return _configSystemGuid; }
            set { _configSystemGuid = value; }
        }

        public string Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public ushort Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// The id the server node names itself with; stays the same when the address changes.
        /// </summary>
        public string ServerId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// The addresses of the server's network interfaces with their subnet masks.
        /// </summary>
        public List<MarshalServerIp> ServerIps
        {
            get { return _serverIps; }
            set { _serverIps = value; }
        }

        public MarshalConfigIntegration ConfigIntegration
        {
            get { return _configIntegration; }
            set { _configIntegration = value; }
        }

        public MarshalConfigRetranslator ConfigRetranslator
        {
            get { return _configRetranslator; }
            set { _configRetranslator = value; }
        }

        /// <summary>
        /// The server's address. A server listening on all interfaces (0.0.0.0) is reached through
        /// its interface in the caller's subnet.
        /// </summary>
        public string Url
        {
            get { return WCFAutomationHelper.GetServerUri(_protocol, _ip, _port, _serverIps); }
        }

        #endregion

        /// <summary>
        /// Two configurations are of the same server when they carry the same server id, so copies
        /// that came from another node match the local one.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as MarshalConfigServer;
            if (other == null)
            {
                return false;
            }
            return ReferenceEquals(this, other) || string.Equals(_serverId, other._serverId);
        }

        public override int GetHashCode()
        {
            return _serverId == null ? 0 : _serverId.GetHashCode();
        }

        /// <summary>
        /// Shallow copy: ServerIps, ConfigIntegration and ConfigRetranslator stay shared.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
