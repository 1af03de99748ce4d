/*
 * Validates a server config by checking its DisplayName, not any other name field, with the shared
 * base-class string check.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{
	public class ServerConfigValidator : BaseValidator<MarshalConfigServer>
	{
		public override ValidationResult Validate(MarshalConfigServer mConfigServer)
		{
			var msg = ValidateName(mConfigServer.DisplayName);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		/// <summary>
		/// Public so that a display name can be checked alone, without a whole config.
		/// </summary>
		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

	}
}
