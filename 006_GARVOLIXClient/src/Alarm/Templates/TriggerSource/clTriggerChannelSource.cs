using System;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.Client.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// A trigger acting on one channel (MarshalTriggerChannelSource).
    /// </summary>
    public class clTriggerChannelSource : clTriggerSourceBase
    {
        public Guid ChannelGuid { get; set; }

        public clChannel Channel { get; set; }

        internal override void Update(MarshalTriggerSourceBase mSource)
        {
            var mChannelSource = (MarshalTriggerChannelSource)mSource;
            ChannelGuid = mChannelSource.ChannelGuid;
            Channel = mChannelSource.Channel != null ? new clChannel(mChannelSource.Channel) : null;
        }

        /// <summary>
        /// The server stores the channel by its guid; the template validator wants the channel itself.
        /// </summary>
        internal override void FillMarshal(MarshalTriggerSourceBase mSource)
        {
            ((MarshalTriggerChannelSource)mSource).ChannelGuid = Channel != null ? Channel.Guid : ChannelGuid;
            ((MarshalTriggerChannelSource)mSource).Channel = Channel != null ? Channel.CreateMarshal() : null;
        }
    }
}
