/*
 * Validator for archive settings that returns a ValidationResult with no message for every entity
 * it receives.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.MarshalObjects.Validator.ArchiveSystemSettings
{
    public class ArchiveSettingsValidator : IValidator<MarshalArchiveSettings>
    {
        #region IValidator<MarshalArchiveSettings> Members

        public ValidationResult Validate(MarshalArchiveSettings mEntity)
        {
            return new ValidationResult();
        }

        #endregion
    }
}
