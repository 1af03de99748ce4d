using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// The trigger plays the sound with the given preset number.
    /// </summary>
    [Serializable]
    public class MarshalTriggerSoundSource : MarshalTriggerSourceBase
    {
        public int PresetNumber { get; set; }
    }
}
