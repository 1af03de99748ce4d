/*
 * Validates a config window by passing its Name through the shared base-class string check and
 * wrapping any message as a failure.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.MarshalObjects.Validator.ConfigWindows
{

	public class ConfigWindowValidator : BaseValidator<MarshalConfigWindow>
	{
		public override ValidationResult Validate(MarshalConfigWindow mConfigWindow)
		{
			var msg = ValidateName(mConfigWindow.Name);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		/// <summary>
		/// Public so that a name can be checked alone, without a whole window object.
		/// </summary>
		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

	}

}
