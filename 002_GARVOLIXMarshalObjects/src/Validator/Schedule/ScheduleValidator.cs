/*
 * Validates schedules by rejecting a blank name. It also offers a separate check for a bare name
 * string and a duplicate check against a list of existing names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Validator.Schedule
{
	public class ScheduleValidator : BaseValidator<MarshalSchedule>, IValidator<MarshalSchedule>
	{
		#region Implementation of IValidator<in Schedule>

		public override ValidationResult Validate(MarshalSchedule schedule)
		{
			ValidationResult result = ValidateName(schedule);
			// The private ValidateName returns null on success, not a success object, so null
			// means keep going.
			if (result != null)
				return result;

			return new ValidationResult();
		}

		private static ValidationResult ValidateName(MarshalSchedule schedule)
		{
			if (String.IsNullOrWhiteSpace(schedule.Name))
				return new ValidationResult(ResourceValidate.ScheduleValidator_NameIsEmpty);
			return null;
		}

		#endregion

		/// <summary>
		/// This public overload uses the base IsEmpty and IsWhiteSpace helpers and a generic
		/// message instead of the schedule-specific one.
		/// </summary>
		public ValidationResult ValidateName(string name)
		{
			if (IsEmpty(name) || IsWhiteSpace(name))
				return new ValidationResult(ResourceValidate.FieldIsEmptyNotWhiteSpace);
			
			return new ValidationResult();
		}

		public ValidationResult ValidateExistName(string name, List<string> schedules)
		{
			// Matching uses ==, so it is exact and case-sensitive: "Night" does not clash with
			// "night". A null list throws from Any.
			return schedules.Any(x => (x == name)) ? new ValidationResult(ResourceValidate.ScheduleValidator_NameExists) : new ValidationResult();
		}
	}
}
