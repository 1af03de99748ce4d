/*
 * Validates an alarm rule by checking its own fields in a fixed order, then hands its source to
 * the validator for that source's runtime type. The first failure found is returned.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
	public class AlarmRuleValidator : BaseValidator<MarshalAlarmRule>
	{
		public override ValidationResult Validate(MarshalAlarmRule element)
		{
			String msgName = ValidateName(element.Name);

			if(!string.IsNullOrEmpty(msgName))
			{
				return new ValidationResult(msgName);
			}
			if (String.IsNullOrWhiteSpace(element.Name))
			{
				return new ValidationResult(ResourceValidate.AlarmRuleValidator_Name);
			}
			if (element.Source == null)
			{
				return new ValidationResult(ResourceValidate.AlarmRuleValidator_SourceIsNull);
			}
			// Templates are required only for rules not marked deleted.
			if (!element.IsDeleted && (element.Templates == null || element.Templates.Count == 0))
			{
				return new ValidationResult(ResourceValidate.AlarmRuleValidator_TemplatesIsNull);
			}
			// A schedule-mode rule must reference a schedule; other modes ignore SheduleGuid.
			if (element.Mode == MarshalAlarmRuleMode.Schedule && element.SheduleGuid == Guid.Empty)
			{
				return new ValidationResult(ResourceValidate.AlarmRuleValidator_ScheduleIsNull);
			}

			// Dispatch is by the runtime type of Source, and a source of any other type throws
			// NotImplementedException.
			if (element.Source is MarshalAlarmSourceDetection)
			{
				var valSource = new AlarmSourceDetectionValidator();
				return valSource.Validate(element.Source as MarshalAlarmSourceDetection);
			}
			if (element.Source is MarshalAlarmSourceExternal)
			{
				var valSource = new AlarmSourceExternalValidator();
				return valSource.Validate(element.Source as MarshalAlarmSourceExternal);
			}
			if (element.Source is MarshalAlarmSourceInput)
			{
				var valSource = new AlarmSourceInputValidator();
				return valSource.Validate(element.Source as MarshalAlarmSourceInput);
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns a message for an invalid name and null for a valid one.
		/// </summary>
		public String ValidateName(String name)
		{
			return ValidateString(name);
		}
	}
}
