using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.Client.Alarm.Templates.PresetTransfer
{
    /// <summary>
    /// A trigger moving one channel's camera to a PTZ tour (MarshalTriggerPresetTransferChannel).
    /// </summary>
    public class clTriggerPresetTransferChannel : clTriggerBase
    {
        public clTriggerPresetTransferChannel()
            : base(new clTriggerChannelSource(), new clTriggerPresetTransferParameters(), TemplateTriggerType.PresetTransferChannel)
        {
        }

        /// <summary>
        /// The channel of the trigger's source; setting it sets the source's channel guid too.
        /// </summary>
        public clChannel Channel
        {
            get { return ((clTriggerChannelSource)Source).Channel; }
            set
            {
                var source = (clTriggerChannelSource)Source;
                source.Channel = value;
                source.ChannelGuid = value != null ? value.Guid : System.Guid.Empty;
            }
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            return new MarshalTriggerPresetTransferChannel();
        }
    }
}
