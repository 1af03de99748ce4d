using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes
{
    /// <summary>
    /// What a server tells another about itself: its configuration with its current addresses.
    /// </summary>
    [Serializable]
    public class MarshalServerData
    {
        public MarshalServerData(MarshalConfigServer server)
        {
            Server = server;
        }

        public MarshalConfigServer Server { get; private set; }
    }
}
