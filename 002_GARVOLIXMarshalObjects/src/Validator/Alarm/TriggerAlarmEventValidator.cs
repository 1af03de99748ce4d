using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;

namespace GARVOLIX.MarshalObjects.Validator.Alarm
{

	/// <summary>
	/// Триггер сигнала по ивенту от канала сегнализации
	/// </summary>
	public class TriggerAlarmEventValidator : IValidator<MarshalTriggerAlarmEvent>
	{

		/// <summary>
		/// Always succeeds; an event trigger's source is not checked here.
		/// </summary>
		public ValidationResult Validate(MarshalTriggerAlarmEvent element)
		{
			return new ValidationResult();
		}

	}

}
