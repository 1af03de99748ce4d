/*
 * Adds the monitor number to the on-client targeting. The base copies the addresses, logins and
 * all-logins flag first, then Monitor is copied unchanged with no range check.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// The monitor a trigger's window opens on (MarshalTriggerWindowParameters).
    /// </summary>
    public class clTriggerWindowParameters : clTriggerOnClientParameters
    {
        public int Monitor { get; set; }

        internal override void Update(MarshalTriggerParametersBase mParameters)
        {
            base.Update(mParameters);
            Monitor = ((MarshalTriggerWindowParameters)mParameters).Monitor;
        }

        internal override void FillMarshal(MarshalTriggerParametersBase mParameters)
        {
            base.FillMarshal(mParameters);
            ((MarshalTriggerWindowParameters)mParameters).Monitor = Monitor;
        }
    }
}
