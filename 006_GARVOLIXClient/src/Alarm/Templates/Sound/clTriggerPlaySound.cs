/*
 * Defines the trigger that plays a sound under the PlaySound type. Its sound source holds the
 * preset number, and its sound parameters hold the duration and the target clients. Its marshal
 * form is MarshalTriggerPlaySound.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;

namespace GARVOLIX.Client.Alarm.Templates.Sound
{
    /// <summary>
    /// A trigger playing a sound on clients (MarshalTriggerPlaySound).
    /// </summary>
    public class clTriggerPlaySound : clTriggerBase
    {
        public clTriggerPlaySound()
            : base(new clTriggerSoundSource(), new clTriggerSoundParameters(), TemplateTriggerType.PlaySound)
        {
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            return new MarshalTriggerPlaySound();
        }
    }
}
