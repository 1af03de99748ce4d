/*
 * Checks a stream's RtspLink through ValidateRtsp. As written it returns null, so every stream
 * passes.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.Devices
{

	public class StreamValidator : BaseValidator<MarshalStream>
	{

		public override ValidationResult Validate(MarshalStream mStream)
		{
			var msg = ValidateRtsp(mStream.RtspLink);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		public string ValidateRtsp(string name)
		{
			return null;
		}

	}

}
