/*
 * Carries the PTZ tour number between client and marshal form. The cast requires a
 * MarshalTriggerPresetTransferParameters and throws InvalidCastException for any other type. The
 * number is copied as is, with no range check.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// The PTZ tour a preset-transfer trigger starts (MarshalTriggerPresetTransferParameters).
    /// </summary>
    public class clTriggerPresetTransferParameters : clTriggerParametersBase
    {
        public int SelectedPtzTourNumber { get; set; }

        internal override void Update(MarshalTriggerParametersBase mParameters)
        {
            SelectedPtzTourNumber = ((MarshalTriggerPresetTransferParameters)mParameters).SelectedPtzTourNumber;
        }

        internal override void FillMarshal(MarshalTriggerParametersBase mParameters)
        {
            ((MarshalTriggerPresetTransferParameters)mParameters).SelectedPtzTourNumber = SelectedPtzTourNumber;
        }
    }
}
