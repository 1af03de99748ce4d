/*
 * Validates a channel preset-transfer trigger, whose source must be a MarshalTriggerChannelSource
 * with a channel set. Each check returns early with its own ValidationResult message, and a
 * ValidationResult with no message comes back when both checks pass.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
    public class TriggerPresetTransferChannelValidator : IValidator<MarshalTriggerPresetTransferChannel>
    {        
        #region IValidator<MarshalTriggerPresetTransferChannel> Members

        public ValidationResult Validate(MarshalTriggerPresetTransferChannel element)
        {
            // The as cast gives null both for a missing source and for a source of another type,
            // and both cases get the same IsNull result.
            var source = element.Source as MarshalTriggerChannelSource;

            if (source == null)
            {
                // Альтернативное решение - возвращать ошибку типа неизвестный тип источника триггера
                return new ValidationResult(ResourceValidate.MarshalTriggerSource_IsNull);
            }

            if (source.Channel == null)
            {
                return new ValidationResult(ResourceValidate.MarshalTriggerSource_ChannelIsNull);
            }

            return new ValidationResult();
        }

        #endregion
    }
}
