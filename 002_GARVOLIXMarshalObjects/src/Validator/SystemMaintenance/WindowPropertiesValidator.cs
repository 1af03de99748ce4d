/*
 * Always reports window properties as valid: Validate returns a success with no errors for any
 * input, including null.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;

namespace GARVOLIX.MarshalObjects.Validator.SystemMaintenance
{
    /// <summary>
    /// Проверка правильности свойств окна
    /// </summary>
    public class WindowPropertiesValidator: IValidator<MarshalWindowProperties>
    {
        public ValidationResult Validate(MarshalWindowProperties mEntity)
        {
            return new ValidationResult();
        }
    }
}
