/*
 * Holds a configuration system's name and the lists of servers and client workplaces that belong
 * to it, as a serializable object built around the server handed to MarshalServerObject. Both
 * lists start empty rather than null, though their setters accept any list, null included.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// The configuration system: the servers and client workplaces that work together.
    /// </summary>
    [Serializable]
    public class MarshalConfigSystem : MarshalServerObject
    {
        private List<MarshalConfigServer> _configServers = new List<MarshalConfigServer>();
        private List<MarshalConfigClient> _configClients = new List<MarshalConfigClient>();

        public MarshalConfigSystem(MarshalConfigServer server) : base(server) { }

        public string Name { get; set; }

        public List<MarshalConfigServer> ConfigServers
        {
            get { return _configServers; }
            set { _configServers = value; }
        }

        public List<MarshalConfigClient> ConfigClients
        {
            get { return _configClients; }
            set { _configClients = value; }
        }
    }
}
