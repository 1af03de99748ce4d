/*
 * Validates a channel by checking its name with the shared string check, then rejecting a
 * recording packet size of 0.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.Devices
{

	public class ChannelValidator : BaseValidator<MarshalChannel>
	{

		public override ValidationResult Validate(MarshalChannel mChannel)
		{
			var msg = ValidateName(mChannel.Name);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			// RecordSettings must be non-null, since it is read directly. Any packet size other
			// than 0 passes.
			if (mChannel.RecordSettings.RecordingPacketSize == 0)
				return new ValidationResult(ResourceValidate.ChannelValidator_RecordingPacketSize);

			return new ValidationResult();
		}

		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

	}

}
