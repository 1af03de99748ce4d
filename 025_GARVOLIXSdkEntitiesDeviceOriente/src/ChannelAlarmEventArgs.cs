/*
 * Alarm data for one channel: the kind of channel alarm, the channel, and whether it starts or
 * stops.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class ChannelAlarmEventArgs : AlarmEventArgs
    {
        private readonly ChannelAlarmTypes _channelAlarmType;
        private readonly IChannel _channel;

        public ChannelAlarmEventArgs(ChannelAlarmTypes channelAlarmType, IChannel channel, bool isActive, DateTime? dateTime=null)
            :base(isActive, dateTime)
        {
            _channelAlarmType = channelAlarmType;
            _channel = channel;
        }

        public ChannelAlarmTypes ChannelAlarmType
        {
            get { return _channelAlarmType; }
        }

        public IChannel Channel
        {
            get { return _channel; }
        }

        public override string Source
        {
            get
            {
                // Chooses between two resource texts by IsActive; no values are substituted into
                // either.
                if (!IsActive)
                    return string.Format(Resources.MotionDetectionSourceMessageStop);

                return string.Format(Resources.MotionDetectionSourceMessage);
            }
        }

        public override AlarmEventType AlarmEventType
        {
            // Reports MotionDetection whatever ChannelAlarmType holds.
            get { return AlarmEventType.MotionDetection; }
        }
    }
}
