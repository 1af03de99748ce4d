/*
 * Accepts every record folder: Validate returns a success result without reading its argument.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.MarshalObjects.Validator.ArchiveSystemSettings
{
	public class RecordFolderValidator : IValidator<MarshalRecordFolder>
	{

		public ValidationResult Validate(MarshalRecordFolder mEntity)
		{
			return new ValidationResult();
		}

	}
}
