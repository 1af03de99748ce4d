/*
 * Accepts every holiday date: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Validator.Schedule
{
	public class HolidayDateValidator : IValidator<MarshalHolidayDate>
	{
		#region Implementation of IValidator<in HolidayDate>

		public ValidationResult Validate(MarshalHolidayDate schedule)
		{
			return new ValidationResult();
		}
		#endregion
	}
}
