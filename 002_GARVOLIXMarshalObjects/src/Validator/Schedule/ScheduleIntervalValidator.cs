/*
 * Checks that a schedule interval starts strictly before it stops, using plain TimeSpan ordering.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Validator.Schedule
{
	public class ScheduleIntervalValidator : IValidator<MarshalScheduleInterval>
	{
		#region Implementation of IValidator<in Schedule>

		public ValidationResult Validate(MarshalScheduleInterval scheduleInterval)
		{
			var start = scheduleInterval.StartTime;
			var stop = scheduleInterval.StopTime;

			ValidationResult result = ValidatePeriod(start, stop);
			if (!result.Succeeded)
			{
				return result;
			}

			return new ValidationResult();
		}

		/// <summary>
		/// Static so that a start and stop pair can be checked without building an interval object.
		/// </summary>
		public static ValidationResult ValidatePeriod(TimeSpan startTime, TimeSpan stopTime)
		{
			// Equal times fail: 08:00 to 08:00 is rejected. A span past midnight, such as 22:00 to
			// 02:00, also fails, because only raw order is compared.
			if (startTime >= stopTime)
				return new ValidationResult(ResourceValidate.ScheduleInterval_StartGreaterStop);
			return new ValidationResult();
		}

		#endregion
	}
}
