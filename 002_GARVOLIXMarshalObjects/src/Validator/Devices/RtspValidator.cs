/*
 * Runs an RTSP entry's Link through a main check and then an extra check. As written, both return
 * null, so Validate always returns success.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.Devices
{
	public class RtspValidator : BaseValidator<MarshalRtsp>
	{

		public override ValidationResult Validate(MarshalRtsp mRtsp)
		{
			var msg = ValidateRtspMain(mRtsp.Link);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			msg = ValidateRtspExtra(mRtsp.Link);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		/// <summary>
		/// A null or empty return means the link passed, matching the check in Validate.
		/// </summary>
		public string ValidateRtspMain(string rtsp)
		{
			return null;
		}

		public string ValidateRtspExtra(string rtsp)
		{
			return null;
		}

	}

}
