/*
 * Validates a role by checking only its name. An empty or whitespace name yields the single
 * FieldIsEmptyNotWhiteSpace error, and anything else succeeds.
 */
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.MarshalObjects.Validator.Security
{
    public class RoleValidator: BaseValidator<MarshalRole>
    {
          public override ValidationResult Validate(MarshalRole role)
        {
            // role must not be null, because its Name is read directly.
            return ValidateName((role.Name));
        }

          public ValidationResult ValidateName(string name)
          {
              if (IsEmpty(name) || IsWhiteSpace(name))
              {
                  return new ValidationResult(ResourceValidate.FieldIsEmptyNotWhiteSpace);
              }
              else return new ValidationResult((IEnumerable<string>)null);
          }
    }
}
