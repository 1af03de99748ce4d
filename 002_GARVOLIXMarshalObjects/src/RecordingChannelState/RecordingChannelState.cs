/*
 * Describes which channels record on a given configuration server and with which record event
 * types. RecordingChannels pairs a server with a list of RecordingChannel, and each
 * RecordingChannel pairs a channel guid with a list of MarshalRecordEventType. Both classes store
 * the lists they are given and return those same instances, so changes made through a getter are
 * seen by every holder.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.RecordingChannelState
{
    [Serializable]
    public class RecordingChannels : IRecordingChannels
    {
        /// <summary>
        /// В какой базе
        /// </summary>
        private MarshalConfigServer _server;

        /// <summary>
        /// список каналов
        /// </summary>
        private List<RecordingChannel> _channels;

        public RecordingChannels(MarshalConfigServer server,List<RecordingChannel> channels)
        {
            _server = server;
            _channels= channels;
        }

        public MarshalConfigServer Server
        {
            get
            {
                return _server;
            }
        }

        public List<RecordingChannel> Channels
        {
            get
            {
                return _channels;
            }
        }
    }

    [Serializable]
    public class RecordingChannel
    {
        private readonly Guid _channel;

        public Guid Channel
        {
            get { return _channel; }
        }

        public List<MarshalRecordEventType> RecordingTypes
        {
            get { return _recordingTypes; }
        }

        /// <summary>
        /// The constructor replaces this empty list with its argument, so passing null leaves
        /// RecordingTypes null.
        /// </summary>
        private readonly List<MarshalRecordEventType> _recordingTypes = new List<MarshalRecordEventType>();

        public RecordingChannel(Guid channel, List<MarshalRecordEventType> recordEventTypes)
        {
            _channel = channel;
            _recordingTypes = recordEventTypes;
        }
    }
}
