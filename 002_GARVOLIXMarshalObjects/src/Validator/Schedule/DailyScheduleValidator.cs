/*
 * Accepts every daily schedule: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Validator.Schedule
{
	public class DailyScheduleValidator : IValidator<MarshalDailySchedule>
	{
		#region Overrides of IValidator<DailySchedule>

		public ValidationResult Validate(MarshalDailySchedule schedule)
		{
			return new ValidationResult();
		}
		#endregion
	}
}
