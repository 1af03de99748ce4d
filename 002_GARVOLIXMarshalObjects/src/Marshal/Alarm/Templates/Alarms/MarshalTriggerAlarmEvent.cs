/*
 * Alarm-event trigger: the constructor gives the base a new MarshalTriggerEventSource and new
 * window parameters, so each instance starts with its own objects, then sets Type to
 * TemplateTriggerType.AlarmEvent.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms
{
    [Serializable]
    public class MarshalTriggerAlarmEvent : MarshalTriggerBase
    {
        public MarshalTriggerAlarmEvent()
            : base(new MarshalTriggerEventSource(), new MarshalTriggerWindowParameters())
        {
            Type = TemplateTriggerType.AlarmEvent;
        }
    }
}
