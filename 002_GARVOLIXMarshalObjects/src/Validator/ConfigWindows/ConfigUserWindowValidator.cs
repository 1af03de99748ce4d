/*
 * Rejects a user-window link when its user, client config or window Guid equals Guid.Empty. The
 * checks run in that order and only the first failure is returned.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.MarshalObjects.Validator.ConfigWindows
{
    public class ConfigUserWindowValidator : IValidator<MarshalConfigUserWindow>
    {
        public ValidationResult Validate(MarshalConfigUserWindow mConfigUserWindow)
        {
            // A default-constructed object, with all three Guids empty, fails on this user check
            // first.
            if (mConfigUserWindow.UserGuid == System.Guid.Empty)
                return new ValidationResult(ResourceValidate.ConfigUserWindowValidator_UserIsNull);
			
            if (mConfigUserWindow.ConfigClientGuid == System.Guid.Empty)
                return new ValidationResult(ResourceValidate.ConfigUserWindowValidator_ConfigClientIsNull);

			if (mConfigUserWindow.ConfigWindowGuid == System.Guid.Empty)
				return new ValidationResult(ResourceValidate.ConfigUserWindowValidator_ConfigWindowIsNull);
            
            return new ValidationResult();
        }
    }
}
