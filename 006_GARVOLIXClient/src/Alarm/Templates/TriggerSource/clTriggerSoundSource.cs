/*
 * Moves the sound's preset number between client and marshal form unchanged. The cast requires a
 * MarshalTriggerSoundSource and throws InvalidCastException for any other source type.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.Client.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// The sound a trigger plays (MarshalTriggerSoundSource).
    /// </summary>
    public class clTriggerSoundSource : clTriggerSourceBase
    {
        public int PresetNumber { get; set; }

        internal override void Update(MarshalTriggerSourceBase mSource)
        {
            PresetNumber = ((MarshalTriggerSoundSource)mSource).PresetNumber;
        }

        internal override void FillMarshal(MarshalTriggerSourceBase mSource)
        {
            ((MarshalTriggerSoundSource)mSource).PresetNumber = PresetNumber;
        }
    }
}
