/*
 * Accepts an input alarm source only when both the input number and the device are set, with input
 * number 0 counting as unset. For example, input 3 with an empty device Guid still fails.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
	public class AlarmSourceInputValidator : IValidator<MarshalAlarmSourceInput>
	{
		public ValidationResult Validate(MarshalAlarmSourceInput element)
		{
			if (element.AlarmInputNumber == 0 || element.DeviceGuid == System.Guid.Empty)
			{
				return new ValidationResult(ResourceValidate.AlarmSourceInputValidator_AlarmInputIsNull);
			}
			else
			{
				return new ValidationResult();
			}
		}
	}
}
