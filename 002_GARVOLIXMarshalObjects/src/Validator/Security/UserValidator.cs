/*
 * Validates a user by checking only its login, and returns one FieldIsEmptyNotWhiteSpace error
 * when the base checks flag it as empty or whitespace.
 */
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.MarshalObjects.Validator.Security
{
    public class UserValidator: BaseValidator<MarshalUser>
    {
          public override ValidationResult Validate(MarshalUser user)
        {
            // user must not be null, because Login is read directly; the login result is returned
            // unchanged.
            return ValidateLogin(user.Login);
        }

          public ValidationResult ValidateLogin(string login)
          {
              if (IsEmpty(login) || IsWhiteSpace(login))
              {
                  return new ValidationResult(ResourceValidate.FieldIsEmptyNotWhiteSpace);
              }
              else return new ValidationResult((IEnumerable<string>)null);
          }
    }
}
