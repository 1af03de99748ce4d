/*
 * Accepts a detection alarm source only when it names a channel. An empty channel Guid yields the
 * channel-missing message; otherwise a result without a message is returned.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
	public class AlarmSourceDetectionValidator : IValidator<MarshalAlarmSourceDetection>
	{
		public ValidationResult Validate(MarshalAlarmSourceDetection element)
		{
			if (element.GuidChannel == System.Guid.Empty)
			{
				return new ValidationResult(ResourceValidate.AlarmSourceDetectionValidator_ChannelIsNull);
			}
			else
			{
				return new ValidationResult();
			}
		}
	}
}
