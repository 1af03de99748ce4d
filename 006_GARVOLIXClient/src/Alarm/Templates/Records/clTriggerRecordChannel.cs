/*
 * Defines the trigger that records a single channel: a channel source and record parameters under
 * the RecordChannel type, with the source's channel exposed as a property. The marshal object made
 * for it is a MarshalTriggerRecordChannel.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.Client.Alarm.Templates.Records
{
    /// <summary>
    /// A trigger recording one channel (MarshalTriggerRecordChannel).
    /// </summary>
    public class clTriggerRecordChannel : clTriggerBase
    {
        public clTriggerRecordChannel()
            : base(new clTriggerChannelSource(), new clTriggerRecordParameters(), TemplateTriggerType.RecordChannel)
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
                // The cast holds for the channel source the constructor hands to the base; a
                // source of any other type would throw InvalidCastException.
                var source = (clTriggerChannelSource)Source;
                source.Channel = value;
                // A null channel sets the guid to Guid.Empty, so the guid never names a channel
                // that was cleared.
                source.ChannelGuid = value != null ? value.Guid : System.Guid.Empty;
            }
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            return new MarshalTriggerRecordChannel();
        }
    }
}
