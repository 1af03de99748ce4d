/*
 * Serializable recording settings for one channel: a numeric stream type, a packet size and a
 * record mode, with the channel linked both by Guid and by object reference.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalChannelRecordSettings : MarshalObject, ICloneable
    {
        private Guid _channelGuid;
        private MarshalChannel _channel;
        private int _recordStreamType;
        public MarshalChannel Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        public Guid ChannelGuid
        {
            get
            {
                return _channelGuid;
            }
            set
            {
                _channelGuid = value;
            }
        }

        public int RecordStreamType
        {
            get
            {
                return _recordStreamType;
            }
            set
            {
                _recordStreamType = value;
            }
        }

        public long RecordingPacketSize { get; set; }

        public RecordMode RecordMode { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the Guid and the numeric fields are duplicated,
        /// while the clone keeps pointing to the same Channel object as the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
