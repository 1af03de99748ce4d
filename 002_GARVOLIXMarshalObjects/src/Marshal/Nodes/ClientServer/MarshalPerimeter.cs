using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer
{
    /// <summary>
    /// The devices one server watches over, as that server sends them to clients and other
    /// servers.
    /// </summary>
    [Serializable]
    public class MarshalPerimeter
    {
        private MarshalConfigServer _server;
        private List<MarshalDevice> _devices = new List<MarshalDevice>();

        public MarshalConfigServer Server
        {
            get { return _server; }
            set { _server = value; }
        }

        /// <summary>
        /// Starts empty, so devices can be added to a new perimeter one by one.
        /// </summary>
        public List<MarshalDevice> Devices
        {
            get { return _devices; }
            set { _devices = value; }
        }
    }
}
