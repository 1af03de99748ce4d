/*
 * Accepts every integration config: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{
	public class IntegrationConfigValidator : IValidator<MarshalConfigIntegration>
	{

		public ValidationResult Validate(MarshalConfigIntegration mConfig)
		{
			return new ValidationResult();
		}
	}
}
