/*
 * Validates a group template by checking its Title, not a Name field, with the shared base-class
 * string check.
 */
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig
{
	public class GroupTemplateValidator : BaseValidator<MarshalGroupTemplate>
	{
		#region Overrides of BaseValidator<GroupTemplate>

		public override ValidationResult Validate(MarshalGroupTemplate element)
		{
			var msg = ValidateName(element.Title);
			if (!string.IsNullOrEmpty(msg))
				return new ValidationResult(msg);

			return new ValidationResult();
		}

		/// <summary>
		/// Public so that a title can be checked alone, without a whole template.
		/// </summary>
		public string ValidateName(string name)
		{
			return ValidateString(name);
		}


		#endregion
	}
}
