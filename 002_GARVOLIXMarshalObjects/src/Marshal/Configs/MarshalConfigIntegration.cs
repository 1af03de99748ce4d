using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// The TCP and HTTP integration endpoints of one server.
    /// </summary>
    [Serializable]
    public class MarshalConfigIntegration : MarshalObject
    {
        public Guid ConfigServerGuid { get; set; }

        public string TcpIp { get; set; }

        public ushort TcpPort { get; set; }

        public bool TcpIsEnabled { get; set; }

        public string HttpIp { get; set; }

        public ushort HttpPort { get; set; }

        public bool HttpIsEnabled { get; set; }
    }
}
