/*
 * Validates an alarm template by checking its name, then requiring triggers unless it is deleted,
 * then walking the triggers in list order. Each trigger goes to a validator chosen by its Type,
 * and a new validator is created for each call. The first failing result is returned. Event-type
 * triggers pass with no checks, and an unrecognised Type throws.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{
	public class TemplateValidator : BaseValidator<MarshalTemplate>
	{

		public override ValidationResult Validate(MarshalTemplate element)
		{
			// ValidateString comes from BaseValidator. A non-empty string it returns is an error
			// message and ends validation at once.
			var isValidName = ValidateName(element.Name);
			if (!string.IsNullOrEmpty(isValidName))
			{
				return new ValidationResult(isValidName);
			}

			// This second check only runs for names the shared check accepted. It rejects a null,
			// empty or whitespace-only name with the template-specific message.
			if (string.IsNullOrWhiteSpace(element.Name))
				return new ValidationResult(ResourceValidate.TemplateValidator_Name);

			// A deleted template may have no triggers, but a live one needs at least one. Triggers
			// must not be null here, since Count is read directly.
			if (!element.IsDeleted && element.Triggers.Count == 0)
				return new ValidationResult(ResourceValidate.TemplateValidator_TriggersEmpty);

			// The triggers are checked in list order, and the first error found is returned.
			foreach (MarshalTriggerBase trigger in element.Triggers)
			{
				// The result starts as success so that event types, which assign nothing, pass the
				// check below.
				var result = new ValidationResult();
				switch (trigger.Type)
				{
					case TemplateTriggerType.RecordChannel:
						// Type must agree with the runtime class. Otherwise the as-cast yields
						// null and the sub-validator reads Source from a null trigger.
						result = ValidateRecordChannel(trigger as MarshalTriggerRecordChannel);
						break;

					case TemplateTriggerType.AlarmChannel:
						result = ValidateAlarmChannel(trigger as MarshalTriggerAlarmChannel);
						break;

					case TemplateTriggerType.OpenWindow:
						result = ValidateOpenWindow(trigger as MarshalTriggerOpenWindow);
						break;

					case TemplateTriggerType.PlaySound:
						result = ValidatePlaySound(trigger as MarshalTriggerPlaySound);
						break;

					case TemplateTriggerType.PresetTransferChannel:
						result = ValidatePresetTransfer(trigger as MarshalTriggerPresetTransferChannel);
						break;

					// These trigger types carry nothing checked here, so they always pass.
					case TemplateTriggerType.RecordEvent:
					case TemplateTriggerType.AlarmEvent:
					case TemplateTriggerType.PresetTransferEvent:
						break;

					default:
						// Any new TemplateTriggerType value needs a case above, or validating a
						// template that uses it throws.
						throw new NotImplementedException();
				}
				// Stops at the first failing trigger, so later triggers are not checked.
				if (!result.Succeeded)
					return result;
			}
			return new ValidationResult();
		}

		private ValidationResult ValidatePlaySound(MarshalTriggerPlaySound trigger)
		{
			var validationTask = new TriggerPlaySoundValidator();
			return validationTask.Validate(trigger);
		}

		private ValidationResult ValidatePresetTransfer(MarshalTriggerPresetTransferChannel trigger)
		{
			var validationTask = new TriggerPresetTransferChannelValidator();
			return validationTask.Validate(trigger);
		}

		private ValidationResult ValidateRecordChannel(MarshalTriggerRecordChannel trigger)
		{
			var validationTask = new TriggerRecordChannelValidator();
			return validationTask.Validate(trigger);
		}

		private ValidationResult ValidateAlarmChannel(MarshalTriggerAlarmChannel trigger)
		{
			var validationTask = new TriggerAlarmChannelValidator();
			return validationTask.Validate(trigger);
		}

		private ValidationResult ValidateOpenWindow(MarshalTriggerOpenWindow trigger)
		{
			var validationTask = new TriggerOpenWindowValidator();
			return validationTask.Validate(trigger);
		}

		/// <summary>
		/// Public so that a name can be checked alone, without a whole template.
		/// </summary>
		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

	}

}
