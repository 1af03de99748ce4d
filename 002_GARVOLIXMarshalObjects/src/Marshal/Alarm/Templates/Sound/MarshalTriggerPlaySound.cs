using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound
{
    [Serializable]
    public class MarshalTriggerPlaySound : MarshalTriggerBase
    {
        /// <summary>
        /// Fixes the source as a sound source and the parameters as sound parameters.
        /// </summary>
        public MarshalTriggerPlaySound()
            : base(new MarshalTriggerSoundSource(), new MarshalTriggerSoundParameters())
        {
            Type = TemplateTriggerType.PlaySound;
        }
    }
}
