/*
 * Mirrors a server's integration settings: a TCP endpoint and an HTTP endpoint, each with an
 * address, a port and an enabled flag. It also holds the owning server's guid and the usual state
 * flags. The marshal constructor and CreateMarshal copy the same fields in both directions, so a
 * round trip loses nothing.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// The integration (TCP and HTTP) settings of one server.
    /// </summary>
    public class clConfigIntegration : clObject
    {
        public Guid ConfigServerGuid { get; set; }
        public string TcpIp { get; set; }
        /// <summary>
        /// Ports are ushort, so only 0 to 65535 fit; the addresses stay unparsed strings.
        /// </summary>
        public ushort TcpPort { get; set; }
        public bool TcpIsEnabled { get; set; }
        public string HttpIp { get; set; }
        public ushort HttpPort { get; set; }
        public bool HttpIsEnabled { get; set; }

        /// <summary>
        /// Leaves the guid, the flags and both endpoints at their defaults: an empty guid, null
        /// addresses, port 0 and disabled.
        /// </summary>
        public clConfigIntegration()
        {
        }

        public clConfigIntegration(MarshalConfigIntegration mConfigIntegration)
        {
            Guid = mConfigIntegration.Guid;
            IsCreated = mConfigIntegration.IsCreated;
            IsEdited = mConfigIntegration.IsEdited;
            IsDeleted = mConfigIntegration.IsDeleted;
            ConfigServerGuid = mConfigIntegration.ConfigServerGuid;
            TcpIp = mConfigIntegration.TcpIp;
            TcpPort = mConfigIntegration.TcpPort;
            TcpIsEnabled = mConfigIntegration.TcpIsEnabled;
            HttpIp = mConfigIntegration.HttpIp;
            HttpPort = mConfigIntegration.HttpPort;
            HttpIsEnabled = mConfigIntegration.HttpIsEnabled;
        }

        public MarshalConfigIntegration CreateMarshal()
        {
            // Builds a new marshal object on each call, so edits to it don't reach this object.
            return new MarshalConfigIntegration
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           ConfigServerGuid = ConfigServerGuid,
                           TcpIp = TcpIp,
                           TcpPort = TcpPort,
                           TcpIsEnabled = TcpIsEnabled,
                           HttpIp = HttpIp,
                           HttpPort = HttpPort,
                           HttpIsEnabled = HttpIsEnabled
                       };
        }
    }
}
