/*
 * Accepts every auto-login client: Validate returns a success result without reading its argument.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;

namespace GARVOLIX.MarshalObjects.Validator.ConfigClient
{

	public class AutoLoginClientValidator : IValidator<MarshalAutoLoginClient>
	{

		public ValidationResult Validate(MarshalAutoLoginClient mEntity)
		{
			return new ValidationResult();
		}

	}

}
