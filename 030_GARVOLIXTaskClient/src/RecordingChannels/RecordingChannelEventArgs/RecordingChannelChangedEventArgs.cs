/*
 * Wraps the ChannelRecordEvent for a changed recording channel so it can be passed to event
 * handlers; the event is fixed at construction.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.TaskClient.RecordingChannels.RecordingChannelEventArgs
{
    public class RecordingChannelChangedEventArgs : EventArgs 
    {
        private readonly ChannelRecordEvent _eventChanged;
        public ChannelRecordEvent EventChanged { get { return _eventChanged; } }
        public RecordingChannelChangedEventArgs(ChannelRecordEvent eventChanged)
        {
            _eventChanged = eventChanged;
        }
    }
}
