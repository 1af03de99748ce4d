using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// An RTSP link of a channel; Number tells the links of one channel apart.
    /// </summary>
    [Serializable]
    public class MarshalRtsp : MarshalObject
    {
        public Guid ChannelGuid { get; set; }

        public string Link { get; set; }

        public int Number { get; set; }
    }
}
