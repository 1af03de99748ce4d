/*
 * Accepts every group template type: Validate always returns a success result.
 */
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig
{
	public class GroupTemplateTypeValidator : IValidator<MarshalGroupTemplateType>
	{
		#region Implementation of IValidator<in Setting>

		public ValidationResult Validate(MarshalGroupTemplateType element)
		{
			return new ValidationResult();
		}

		#endregion
	}
}
