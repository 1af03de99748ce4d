using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// An address a server listens on, with the subnet mask of its interface.
    /// </summary>
    [Serializable]
    public class MarshalServerIp
    {
        public MarshalServerIp(string ip, string subnet)
        {
            Ip = ip;
            Subnet = subnet;
        }

        public string Ip { get; set; }

        public string Subnet { get; set; }
    }
}
