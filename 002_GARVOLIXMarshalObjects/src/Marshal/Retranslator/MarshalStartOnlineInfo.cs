using System;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator
{
    /// <summary>
    /// What a client asks the retranslator for to watch a channel live: the channel and the number
    /// of its stream type.
    /// </summary>
    [Serializable]
    public class MarshalStartOnlineInfo
    {
        public MarshalStartOnlineInfo(Guid channel, uint streamType)
        {
            Channel = channel;
            StreamType = streamType;
        }

        public Guid Channel { get; private set; }

        public uint StreamType { get; private set; }
    }
}
