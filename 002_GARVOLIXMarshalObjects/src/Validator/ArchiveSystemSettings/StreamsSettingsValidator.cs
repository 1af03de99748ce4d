/*
 * Accepts all stream settings: Validate returns a success result and never reads the argument.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.MarshalObjects.Validator.ArchiveSystemSettings
{
	public class StreamsSettingsValidator : IValidator<MarshalStreamsSettings>
	{
		public ValidationResult Validate(MarshalStreamsSettings mEntity)
		{
			return new ValidationResult();
		}
	}
}
