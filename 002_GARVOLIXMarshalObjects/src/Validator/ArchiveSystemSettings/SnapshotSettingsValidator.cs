/*
 * Validates snapshot settings without inspecting the argument, even null, and returns a result
 * built from a null message list.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.MarshalObjects.Validator.ArchiveSystemSettings
{
    public class SnapshotSettingsValidator : IValidator<MarshalSnapshotSettings>
    {
        public ValidationResult Validate( MarshalSnapshotSettings mEntity )
        {
            // The cast selects the IEnumerable<string> constructor overload for the null argument.
            return new ValidationResult( (IEnumerable<string>) null );
        }
    }
}
