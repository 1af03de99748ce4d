/*
 * Accepts every ONVIF entry: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.Devices
{

	public class OnvifValidator : IValidator<MarshalOnvif>
   {

		public ValidationResult Validate(MarshalOnvif mOnvif)
		{
			return new ValidationResult();
		}

	}

}
