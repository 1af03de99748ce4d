/*
 * Accepts an external alarm source only when it names a user. An empty UserGuid yields the
 * user-missing message, and anything else gives a result without a message.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
	public class AlarmSourceExternalValidator : IValidator<MarshalAlarmSourceExternal>
	{
		public ValidationResult Validate(MarshalAlarmSourceExternal element)
		{
			if (element.UserGuid == System.Guid.Empty)
			{
				return new ValidationResult(ResourceValidate.AlarmSourceExternalValidator_UserIsNull);
			}
			else
			{
				return new ValidationResult();
			}
		}
	}
}
