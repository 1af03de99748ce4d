/*
 * Accepts every retranslator config: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Validator.Configs
{
	public class RetranslatorConfigValidator : IValidator<MarshalConfigRetranslator>
	{

		public ValidationResult Validate(MarshalConfigRetranslator mConfig)
		{
			return new ValidationResult();
		}

	}
}
