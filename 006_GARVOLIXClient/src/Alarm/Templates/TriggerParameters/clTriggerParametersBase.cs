/*
 * Base of trigger parameters: Update reads a marshal object in, FillMarshal writes one back, and
 * each subclass casts to its own marshal type.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// How a trigger acts (MarshalTriggerParametersBase).
    /// </summary>
    public abstract class clTriggerParametersBase
    {
        internal abstract void Update(MarshalTriggerParametersBase mParameters);

        internal abstract void FillMarshal(MarshalTriggerParametersBase mParameters);
    }
}
