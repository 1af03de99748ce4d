using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// The stream retranslator endpoint of one server and the range of UDP multicast addresses
    /// it hands out.
    /// </summary>
    [Serializable]
    public class MarshalConfigRetranslator : MarshalObject
    {
        public Guid ConfigServerGuid { get; set; }

        public string Protocol { get; set; }

        public string IP { get; set; }

        public ushort Port { get; set; }

        public string LowestUdpMulticastAddress { get; set; }

        public string HighestUdpMulticastAddress { get; set; }
    }
}
