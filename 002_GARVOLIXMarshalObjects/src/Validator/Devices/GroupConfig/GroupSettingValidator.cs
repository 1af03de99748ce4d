/*
 * Accepts every group setting: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig
{
	public class GroupSettingValidator : IValidator<MarshalSetting>
	{
		#region Implementation of IValidator<in Setting>

		public ValidationResult Validate(MarshalSetting element)
		{
			return new ValidationResult();
		}

		#endregion
	}
}
