using System;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Client.Alarm.Rules.Sources
{
    /// <summary>
    /// Motion detection on a channel (MarshalAlarmSourceDetection).
    /// </summary>
    public class clAlarmSourceDetection : clAlarmSourceBase
    {
        public Guid GuidChannel { get; set; }

        public clChannel Channel { get; set; }

        public clAlarmSourceDetection()
        {
        }

        public clAlarmSourceDetection(MarshalAlarmSourceDetection mSource)
        {
            UpdateBase(mSource);
            GuidChannel = mSource.GuidChannel;
            Channel = mSource.Channel != null ? new clChannel(mSource.Channel) : null;
        }

        /// <summary>
        /// The server finds the channel by its guid.
        /// </summary>
        public override MarshalAlarmSourceBase CreateMarshal()
        {
            return FillMarshal(new MarshalAlarmSourceDetection { GuidChannel = Channel != null ? Channel.Guid : GuidChannel });
        }

        /// <summary>
        /// Two detection sources are the same source when they watch the same channel.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clAlarmSourceDetection;
            return other != null && other.GuidChannel == GuidChannel;
        }

        public override int GetHashCode()
        {
            return GuidChannel.GetHashCode();
        }
    }
}
