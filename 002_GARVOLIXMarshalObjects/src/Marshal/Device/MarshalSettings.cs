/*
 * Key-value settings for one device channel, fixed at construction. The constructor takes a
 * concrete Dictionary and exposes that same instance as IDictionary.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalSettings : MarshalObject
    {
        public Guid DeviceGuid { get; private set; }
        public Guid ChannelGuid { get; private set; }
        public IDictionary<String, String> Settings { get; private set; }

        public MarshalSettings(Guid deviceGuid, Guid channelGuid, Dictionary<string, string> settings)
        {
            DeviceGuid = deviceGuid;
            ChannelGuid = channelGuid;
            Settings = settings;
        }
    }
}
