/*
 * Validates a device's name, IP and port in that order with the shared base-class string check,
 * and returns the first message as a failure. The port is checked as text.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Validator.Devices
{

	public class DeviceValidator : BaseValidator<MarshalDevice>
	{

		public override ValidationResult Validate(MarshalDevice mDevice)
		{
			var msg = ValidateName(mDevice.Name);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			msg = ValidateAddress(mDevice.Ip);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			// The numeric Port is converted to text so it can pass through the same string check.
			// For example, port 8080 is checked as "8080".
			msg = ValidatePort(Convert.ToString(mDevice.Port));
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

		public string ValidateAddress(string address)
		{
			return ValidateString(address);
		}

		public string ValidatePort(string port)
		{
			return ValidateString(port);
		}

		public string ValidateDomain(string domainName)
		{
			return ValidateString(domainName);
		}

	}

}
