/*
 * Carries a channel's new status together with the status it replaced; both are set once in the
 * constructor.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class ChannelStatusChangedEventArgs : EventArgs
    {
        public ChannelStatusChangedEventArgs(ChannelStatuses channelStatus, ChannelStatuses oldStatus)
        {
            ChannelStatus = channelStatus;
            OldStatus = oldStatus;
        }

        public ChannelStatuses ChannelStatus { get; private set; }
        public ChannelStatuses OldStatus { get; private set; }
    }
}
