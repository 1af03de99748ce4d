/*
 * Checks password strings and returns a ValidationResult. Validate rejects empty or whitespace
 * values through the base checks, while ValidateOnWhiteSpace rejects only input that is non-empty
 * and all whitespace.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Validator;

namespace GARVOLIX.MarshalObjects.Validator.Security
{
    public class PasswordValidator: BaseValidator<string>
    {
        public override ValidationResult Validate(string password)
        {
            if (IsEmpty(password) || IsWhiteSpace(password))
            {
                return new ValidationResult(ResourceValidate.FieldIsEmptyNotWhiteSpace);
            }
            else return new ValidationResult((IEnumerable<string>)null);
        }

        public ValidationResult ValidateOnWhiteSpace(string password)
        {
            // An empty password passes here. "   " fails because Trim leaves nothing, while "a b"
            // passes. A null password throws when Trim is called.
            if (password != string.Empty && password.Trim().Length == 0)
            {
                return new ValidationResult(ResourceValidate.WhitespaceForbidden);
            }
            else return new ValidationResult((IEnumerable<string>)null);
        }
    }
}
