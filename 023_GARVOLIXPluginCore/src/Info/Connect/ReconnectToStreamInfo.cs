/*
 * Holds a device and the list of its streams to reconnect; the list reference is stored as given
 * and is settable only inside the class.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Info.Connect
{
    [Serializable]
    public class ReconnectToStreamInfo : BaseInfo
    {
        public List<StreamInfo> StreamInfos { get; private set; }

        public ReconnectToStreamInfo(DeviceInfo deviceInfo, List<StreamInfo> streamInfos) : base(deviceInfo)
        {
            StreamInfos = streamInfos;
        }
    }
}
