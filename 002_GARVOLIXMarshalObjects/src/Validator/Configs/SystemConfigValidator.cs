/*
 * Validates a system config by running its Name through the shared base-class string check and
 * turning any returned message into a failure result.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{
    /// <summary>
    /// The attribute lets formatters that honour SerializableAttribute serialize validator
    /// instances.
    /// </summary>
    [Serializable]
    public class SystemConfigValidator : BaseValidator<MarshalConfigSystem>
    {
        public override ValidationResult Validate(MarshalConfigSystem mConfig)
        {
            var msg = ValidateName(mConfig.Name);
            if (!string.IsNullOrEmpty(msg))
                return new ValidationResult(msg);

            return new ValidationResult();
        }

        public string ValidateName(string name)
        {
            return ValidateString(name);
        }

    }

}
