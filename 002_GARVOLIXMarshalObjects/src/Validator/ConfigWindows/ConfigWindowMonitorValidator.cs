/*
 * Checks a window monitor, rejecting a monitor Number of 0 or an empty SurvGridGuid, in that
 * order.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.MarshalObjects.Validator.ConfigWindows
{
	public class ConfigWindowMonitorValidator : IValidator<MarshalConfigWindowMonitor>
	{
		public ValidationResult Validate(MarshalConfigWindowMonitor mConfigWindowMonitor)
		{
			// Only 0 is rejected; no other range or upper bound is checked.
			if (mConfigWindowMonitor.Number == 0)
				return new ValidationResult(ResourceValidate.ConfigWindowMonitorValidator_MonitorIsNull);

			if (mConfigWindowMonitor.SurvGridGuid == System.Guid.Empty)
				return new ValidationResult(ResourceValidate.ConfigWindowMonitorValidator_SurvGridGuidIsNull);
            
			return new ValidationResult();
		}
	}
}
