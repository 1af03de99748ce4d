/*
 * Accepts every group setting value: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig
{
	public class GroupSettingValueValidator : IValidator<MarshalSettingValue>
	{
		#region Implementation of IValidator<in SettingValue>

		public ValidationResult Validate(MarshalSettingValue element)
		{
			return new ValidationResult();
		}

		#endregion
	}
}
