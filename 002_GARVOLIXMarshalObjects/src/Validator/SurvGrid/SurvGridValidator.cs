/*
 * Validates a surveillance grid by passing its Name through the shared base-class string check and
 * wrapping any returned message as a failure.
 */
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.MarshalObjects.Validator.SurvGrid
{

	public class SurvGridValidator : BaseValidator<MarshalSurvGrid>
	{
		private const int MaxNameLength = 100;

		public override ValidationResult Validate(MarshalSurvGrid survGrid)
		{
			var msg = ValidateName(survGrid.Name);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		public string ValidateName(string name)
		{
			return ValidateString(name);
		}

	}

}
