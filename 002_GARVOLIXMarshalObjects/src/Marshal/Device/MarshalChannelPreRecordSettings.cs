/*
 * Serializable pre-record settings for one channel: duration, bitrate and an enable flag, with the
 * channel linked by Guid and by object. BufferSize and BufferSizeByte are worked out on every
 * read, never stored, so they always follow the current Duration and Bitrate.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalChannelPreRecordSettings : MarshalObject, ICloneable
    {
        private Guid _channelGuid;
        private MarshalChannel _channel;
        private int _duration;
        private long _bitrate;
        private bool _isEnabled;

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

        public int Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
            }
        }

        public long Bitrate
        {
            get
            {
                return _bitrate;
            }
            set
            {
                _bitrate = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        /// <summary>
        /// The int-by-long product is taken as a long, then divided as a decimal, so Duration 10
        /// and Bitrate 4096 give 40960 / 8192 = 5 with no loss of fraction.
        /// </summary>
        public decimal BufferSize
        {
            get
            {
                return (Duration * Bitrate) / 8192m;
            }
        }

        public int BufferSizeByte
        {
            get
            {
                // BufferSize is scaled by 1024 twice, so 5 becomes 5242880; the explicit
                // decimal-to-int cast drops any fraction and throws OverflowException past the int
                // range.
                return (int)(BufferSize * 1024m * 1024m);
            }
        }

        /// <summary>
        /// Shallow copy: the clone shares the same Channel object as the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
