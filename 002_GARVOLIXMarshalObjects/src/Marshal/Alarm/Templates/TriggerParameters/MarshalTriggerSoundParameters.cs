using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Plays a sound on the client workplaces for the given duration.
    /// </summary>
    [Serializable]
    public class MarshalTriggerSoundParameters : MarshalTriggerOnClientParameters
    {
        public int Duration { get; set; }
    }
}
