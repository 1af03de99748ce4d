using System;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes
{
    /// <summary>
    /// The address an integration client reaches a server's integration service at.
    /// </summary>
    [Serializable]
    public class MarshalIntegrationData
    {
        public string Protocol { get; set; }

        public string IP { get; set; }

        public ushort Port { get; set; }
    }
}
