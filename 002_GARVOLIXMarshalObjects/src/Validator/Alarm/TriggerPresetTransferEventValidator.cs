/*
 * Validator for event preset-transfer triggers that returns a ValidationResult with no message for
 * every element, without inspecting it.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
    public class TriggerPresetTransferEventValidator : IValidator<MarshalTriggerPresetTransferEvent>
    {        
        #region IValidator<MarshalTriggerPresetTransferEvent> Members

        public ValidationResult Validate(MarshalTriggerPresetTransferEvent element)
        {
            return new ValidationResult();
        }

        #endregion
    }
}
