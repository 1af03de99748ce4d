using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;

namespace GARVOLIX.Client.Alarm.Templates.Alarms
{
    /// <summary>
    /// A trigger opening an alarm window for one channel (MarshalTriggerAlarmChannel).
    /// </summary>
    public class clTriggerAlarmChannel : clTriggerBase
    {
        public clTriggerAlarmChannel()
            : base(new clTriggerChannelSource(), new clTriggerWindowParameters(), TemplateTriggerType.AlarmChannel)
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
            return new MarshalTriggerAlarmChannel();
        }
    }
}
