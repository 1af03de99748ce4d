/*
 * Carries a channel guid, stream type and new stream status to handlers of a stream status change.
 * All three values are set once in the constructor and are read-only from outside.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs
{
    public class PerimeterStreamStatusChangedEventArgs : EventArgs
    {
        public Guid ChannelGuid { get; private set; }
        public MarshalStreamTypes StreamType { get; private set; }
        public StreamStatus Status { get; private set; }

        public PerimeterStreamStatusChangedEventArgs(Guid channelGuid, MarshalStreamTypes streamType, StreamStatus status)
        {
            ChannelGuid = channelGuid;
            StreamType = streamType;
            Status = status;
        }
    }
}
