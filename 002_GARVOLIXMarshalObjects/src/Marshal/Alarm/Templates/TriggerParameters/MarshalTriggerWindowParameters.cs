using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Shows a window on the given monitor of the client workplaces.
    /// </summary>
    [Serializable]
    public class MarshalTriggerWindowParameters : MarshalTriggerOnClientParameters
    {
        public int Monitor { get; set; }
    }
}
