/*
 * Validates a play-sound trigger. The source must be a MarshalTriggerSoundSource with a positive
 * preset number; otherwise the method returns a ValidationResult carrying the matching resource
 * message.
 */
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
    public class TriggerPlaySoundValidator : IValidator<MarshalTriggerPlaySound>
    {
        #region IValidator<MarshalTriggerPlaySound> Members

        public ValidationResult Validate(MarshalTriggerPlaySound element)
        {
            var source = element.Source as MarshalTriggerSoundSource;

            if (source == null)
            {
                // Альтернативное решение - возвращать ошибку типа неизвестный тип источника триггера
                return new ValidationResult(ResourceValidate.MarshalTriggerSource_IsNull);
            }

            // Written as "not greater than zero" so that zero and negative preset numbers both
            // fail; for example, 0 returns SoundPresetIsZero and 1 passes.
            if (!(source.PresetNumber > 0))
            {
                return new ValidationResult(ResourceValidate.MarshalTriggerSource_SoundPresetIsZero);
            }

            return new ValidationResult();
        }

        #endregion
    }
}
