using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.Client.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// What a trigger acts on (MarshalTriggerSourceBase).
    /// </summary>
    public abstract class clTriggerSourceBase
    {
        internal abstract void Update(MarshalTriggerSourceBase mSource);

        internal abstract void FillMarshal(MarshalTriggerSourceBase mSource);
    }
}
