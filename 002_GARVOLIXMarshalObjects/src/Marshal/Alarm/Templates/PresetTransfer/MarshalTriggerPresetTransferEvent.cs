using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer
{
    [Serializable]
    public class MarshalTriggerPresetTransferEvent : MarshalTriggerBase
    {
        /// <summary>
        /// Fixes the source as an event source and the parameters as preset transfer parameters.
        /// </summary>
        public MarshalTriggerPresetTransferEvent()
            : base(new MarshalTriggerEventSource(), new MarshalTriggerPresetTransferParameters())
        {
            Type = TemplateTriggerType.PresetTransferEvent;
        }
    }
}
