/*
 * Contract that checks a string value and returns a string result.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Surveillance.Controls
{
	public interface IValidationRule
	{
		string Validate(string value);
	}
}
