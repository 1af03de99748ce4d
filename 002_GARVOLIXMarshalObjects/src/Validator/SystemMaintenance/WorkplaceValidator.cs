/*
 * Validate returns null rather than a ValidationResult, so callers must check for null;
 * ValidateName forwards to the base string check.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.SystemMaintenance
{
    public class WorkplaceValidator: BaseValidator<MarshalDevice>
    {
        public override ValidationResult Validate(MarshalDevice device)
        {
            return null;
        }
        public string ValidateName(string name)
        {
            return ValidateString(name);
        }
    }
}
