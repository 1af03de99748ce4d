/*
 * Record-event trigger: the constructor gives the base a new MarshalTriggerEventSource and new
 * record parameters, so each instance starts with its own objects, then sets Type to
 * TemplateTriggerType.RecordEvent.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records
{
    [Serializable]
    public class MarshalTriggerRecordEvent : MarshalTriggerBase
    {
        public MarshalTriggerRecordEvent()
            : base(new MarshalTriggerEventSource(), new MarshalTriggerRecordParameters())
        {
            Type = TemplateTriggerType.RecordEvent;
        }
    }
}
