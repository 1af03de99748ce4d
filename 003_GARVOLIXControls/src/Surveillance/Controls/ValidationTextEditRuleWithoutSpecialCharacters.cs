/*
 * Validates text input: a null, empty or whitespace-only value returns a UiCoreResource message,
 * as does a value with no non-whitespace character; otherwise the empty string marks the value as
 * valid.
 */
using System;
using System.Text.RegularExpressions;
using GARVOLIX.Controls.Resources;

namespace GARVOLIX.Controls.Surveillance.Controls
{
    class ValidationTextEditRuleWithoutSpecialCharacters : ValidationTextEditRule
    {
        private readonly Regex _rgxAtLeastOneChar = new Regex(@"[\S]+", RegexOptions.IgnoreCase);
        public override string Validate(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return UiCoreResource.ValueNotEmptyConsistSpaces;
            }
            if (!_rgxAtLeastOneChar.IsMatch(value))
            {
                return UiCoreResource.FieldMustContainLeastLetterNumber;
            }

            return "";
        }
    }
}
