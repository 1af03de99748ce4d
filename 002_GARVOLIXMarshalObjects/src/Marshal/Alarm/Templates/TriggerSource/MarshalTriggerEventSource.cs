using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// The trigger acts on the channel of the event that started the template.
    /// </summary>
    [Serializable]
    public class MarshalTriggerEventSource : MarshalTriggerSourceBase
    {
    }
}
