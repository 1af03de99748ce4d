using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer
{
    [Serializable]
    public class MarshalTriggerPresetTransferChannel : MarshalTriggerBase
    {
        /// <summary>
        /// Fixes the source as a channel source and the parameters as preset transfer parameters.
        /// </summary>
        public MarshalTriggerPresetTransferChannel()
            : base(new MarshalTriggerChannelSource(), new MarshalTriggerPresetTransferParameters())
        {
            Type = TemplateTriggerType.PresetTransferChannel;
        }
    }
}
