/*
 * Accepts every custom setting: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{

	public class CustomSettingValidator : IValidator<MarshalCustomSetting>
	{

		public ValidationResult Validate(MarshalCustomSetting element)
		{
			return new ValidationResult();
		}

	}

}
