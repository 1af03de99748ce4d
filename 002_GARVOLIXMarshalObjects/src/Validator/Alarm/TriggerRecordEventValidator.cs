using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{

	/// <summary>
	/// Триггер сигнала по ивенту от каналa Alarm
	/// </summary>
	public class TriggerRecordEventValidator : IValidator<MarshalTriggerRecordEvent>
	{

		/// <summary>
		/// Always succeeds; an event-based record trigger carries no checked fields.
		/// </summary>
		public ValidationResult Validate(MarshalTriggerRecordEvent element)
		{
			return new ValidationResult();
		}

	}
	
}
