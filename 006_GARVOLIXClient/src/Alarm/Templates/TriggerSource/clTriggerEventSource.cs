using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.Client.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// A trigger acting on the channels of the event that started the rule (MarshalTriggerEventSource):
    /// it holds no data of its own.
    /// </summary>
    public class clTriggerEventSource : clTriggerSourceBase
    {
        internal override void Update(MarshalTriggerSourceBase mSource)
        {
        }

        internal override void FillMarshal(MarshalTriggerSourceBase mSource)
        {
        }
    }
}
