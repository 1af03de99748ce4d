/*
 * Adds the playing duration to the on-client targeting. Update and FillMarshal run the base first
 * for the addresses, logins and all-logins flag, then copy Duration with no range check.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// How long a trigger's sound plays (MarshalTriggerSoundParameters).
    /// </summary>
    public class clTriggerSoundParameters : clTriggerOnClientParameters
    {
        public int Duration { get; set; }

        internal override void Update(MarshalTriggerParametersBase mParameters)
        {
            base.Update(mParameters);
            Duration = ((MarshalTriggerSoundParameters)mParameters).Duration;
        }

        internal override void FillMarshal(MarshalTriggerParametersBase mParameters)
        {
            base.FillMarshal(mParameters);
            ((MarshalTriggerSoundParameters)mParameters).Duration = Duration;
        }
    }
}
