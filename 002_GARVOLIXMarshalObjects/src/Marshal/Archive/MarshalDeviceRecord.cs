using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// A recording kept in a device's own archive, as the device lists it.
    /// </summary>
    [Serializable]
    public class MarshalDeviceRecord : MarshalObject
    {
        private MarshalChannel _channel;
        private Guid _channelGuid;
        private DateTime _startTime;
        private DateTime _endTime;
        private MarshalRecordEventType _recordEventType;
        private uint _size;

        /// <summary>
        /// Setting a channel also sets ChannelGuid to its Guid.
        /// </summary>
        public MarshalChannel Channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                if (value != null)
                {
                    _channelGuid = value.Guid;
                }
            }
        }

        public Guid ChannelGuid
        {
            get { return _channelGuid; }
            set { _channelGuid = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public MarshalRecordEventType RecordEventType
        {
            get { return _recordEventType; }
            set { _recordEventType = value; }
        }

        /// <summary>
        /// Size in bytes as the device reports it.
        /// </summary>
        public uint Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// The start under the name record files use, so device records and record files are read
        /// alike.
        /// </summary>
        public DateTime StartRecord
        {
            get { return _startTime; }
        }

        /// <summary>
        /// The end under the name record files use. A device lists only finished records, so it is
        /// never null.
        /// </summary>
        public DateTime? StopRecord
        {
            get { return _endTime; }
        }
    }
}
