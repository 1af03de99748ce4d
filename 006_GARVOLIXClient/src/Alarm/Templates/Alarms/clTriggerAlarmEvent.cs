/*
 * Alarm-event trigger. It starts with an event source, window parameters and the AlarmEvent kind,
 * and its marshal is a MarshalTriggerAlarmEvent.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;

namespace GARVOLIX.Client.Alarm.Templates.Alarms
{
    /// <summary>
    /// A trigger opening an alarm window for the event's channels (MarshalTriggerAlarmEvent).
    /// </summary>
    public class clTriggerAlarmEvent : clTriggerBase
    {
        /// <summary>
        /// Each new trigger gets its own fresh source and parameter objects.
        /// </summary>
        public clTriggerAlarmEvent()
            : base(new clTriggerEventSource(), new clTriggerWindowParameters(), TemplateTriggerType.AlarmEvent)
        {
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            // Returns a new, empty marshal of this trigger's type on every call.
            return new MarshalTriggerAlarmEvent();
        }
    }
}
