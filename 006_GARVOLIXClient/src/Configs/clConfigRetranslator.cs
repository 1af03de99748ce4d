/*
 * Mirrors a server's retranslator settings: the protocol, the listening address and port, and the
 * lowest and highest UDP multicast addresses of the range it hands out. Fields move unchanged
 * between the marshal form and the client object in both directions.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// The retranslator settings of one server: where it listens and the UDP multicast range it
    /// hands out.
    /// </summary>
    public class clConfigRetranslator : clObject
    {
        public Guid ConfigServerGuid { get; set; }
        /// <summary>
        /// Protocol and addresses are plain strings; nothing here checks their form or that the
        /// lowest multicast address is below the highest.
        /// </summary>
        public string Protocol { get; set; }
        public string IP { get; set; }
        public ushort Port { get; set; }
        public string LowestUdpMulticastAddress { get; set; }
        public string HighestUdpMulticastAddress { get; set; }

        /// <summary>
        /// Leaves every field at its default: an empty guid, null strings and port 0.
        /// </summary>
        public clConfigRetranslator()
        {
        }

        public clConfigRetranslator(MarshalConfigRetranslator mConfigRetranslator)
        {
            Guid = mConfigRetranslator.Guid;
            IsCreated = mConfigRetranslator.IsCreated;
            IsEdited = mConfigRetranslator.IsEdited;
            IsDeleted = mConfigRetranslator.IsDeleted;
            ConfigServerGuid = mConfigRetranslator.ConfigServerGuid;
            Protocol = mConfigRetranslator.Protocol;
            IP = mConfigRetranslator.IP;
            Port = mConfigRetranslator.Port;
            LowestUdpMulticastAddress = mConfigRetranslator.LowestUdpMulticastAddress;
            HighestUdpMulticastAddress = mConfigRetranslator.HighestUdpMulticastAddress;
        }

        public MarshalConfigRetranslator CreateMarshal()
        {
            // Builds a new marshal object on each call, so later changes to it leave this object
            // as it is.
            return new MarshalConfigRetranslator
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           ConfigServerGuid = ConfigServerGuid,
                           Protocol = Protocol,
                           IP = IP,
                           Port = Port,
                           LowestUdpMulticastAddress = LowestUdpMulticastAddress,
                           HighestUdpMulticastAddress = HighestUdpMulticastAddress
                       };
        }
    }
}
