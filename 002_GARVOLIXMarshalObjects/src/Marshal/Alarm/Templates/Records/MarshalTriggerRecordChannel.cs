/*
 * Record-channel trigger: the constructor gives the base a new MarshalTriggerChannelSource and new
 * record parameters, so each instance starts with its own objects, then sets Type to
 * TemplateTriggerType.RecordChannel.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records
{
    [Serializable]
    public class MarshalTriggerRecordChannel : MarshalTriggerBase
    {
        public MarshalTriggerRecordChannel()
            : base(new MarshalTriggerChannelSource(), new MarshalTriggerRecordParameters())
        {
            Type = TemplateTriggerType.RecordChannel;
        }
    }
}
