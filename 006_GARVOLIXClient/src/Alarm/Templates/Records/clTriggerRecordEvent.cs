/*
 * Defines the trigger that records the channels of the event itself: an event source with record
 * parameters under the RecordEvent type. It adds no state of its own and only picks
 * MarshalTriggerRecordEvent as its marshal type.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.Client.Alarm.Templates.Records
{
    /// <summary>
    /// A trigger recording the event's channels (MarshalTriggerRecordEvent).
    /// </summary>
    public class clTriggerRecordEvent : clTriggerBase
    {
        public clTriggerRecordEvent()
            : base(new clTriggerEventSource(), new clTriggerRecordParameters(), TemplateTriggerType.RecordEvent)
        {
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            return new MarshalTriggerRecordEvent();
        }
    }
}
