/*
 * Holds one recorded archive event for a channel: its event type, a start time, an optional stop
 * time, the record files that belong to it and a Guid for an external event. The full constructor
 * stores the channel both as a reference and as its Guid, so the Guid remains after the reference
 * is gone. Clone gives a shallow copy that shares the channel and the file list with the original.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    [Serializable]
    public class MarshalArchiveEvent : MarshalServerObject, IMarshalLinkedChannel, ICloneable
    {
        #region constructors

        public MarshalArchiveEvent(MarshalConfigServer server)
            :base(server){ }

        public MarshalArchiveEvent(
            MarshalConfigServer server,
            MarshalChannel channel,
            DateTime startTime,
            DateTime? stopTime,
            MarshalRecordEventType eventType
            ) : base(server)
        {
            EventType = eventType;
            // When channel is null, both Channel and ChannelGuid keep their default values, and
            // only the type and times are set.
            if (channel != null)
            {
                Channel = channel;
                // ChannelGuid is copied once here; later assignments to Channel do not update it,
                // because the two setters are independent.
                ChannelGuid = channel.Guid;
            }
            StartTime = startTime;
            StopTime = stopTime;
        }

        #endregion

        #region fields

        private Guid _channelGuid;
        private MarshalChannel _channel;
        private MarshalRecordEventType _eventType;
        private DateTime _startTime;
        private DateTime? _stopTime;
        /// <summary>
        /// Initialized so that a new event starts with an empty, non-null list; the setter can
        /// still replace it with null.
        /// </summary>
        private List<MarshalRecordFile> _recordFiles = new List<MarshalRecordFile>();
        /// <summary>
        /// NonSerialized, so a deserialized event has this flag false whatever value the sender
        /// held.
        /// </summary>
        [NonSerialized]
        public bool IsSendFromNode = false;
        private Guid _externalEvent;

        #endregion

        #region properties

        public Guid ChannelGuid
        {
            get { return _channelGuid; }
            set { _channelGuid = value; }
        }

        public MarshalChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        public MarshalRecordEventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime? StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }

        public List<MarshalRecordFile> RecordFiles
        {
            get { return _recordFiles; }
            set { _recordFiles = value; }
        }

        public Guid ExternalEvent
        {
            get { return _externalEvent; }
            set { _externalEvent = value; }
        }

        #endregion

        /// <summary>
        /// MemberwiseClone is shallow: adding a file to the clone's RecordFiles also adds it to the
        /// original's list, since both refer to one list.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
