/*
 * Requires a config client's IP to be non-empty. The address format is not checked, so a string of
 * spaces passes.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{

	public class ConfigClientValidator : IValidator<MarshalConfigClient>
	{

		public ValidationResult Validate(MarshalConfigClient mEntity)
		{
			if (string.IsNullOrEmpty(mEntity.IP))			
				return new ValidationResult(ResourceValidate.ClientLocationValidator_IpIsNUll);						

			return new ValidationResult();
		}

	}

}
