namespace GARVOLIX.Controls.Surveillance.Controls
{
    /// <summary>
    /// Rule checking the text typed into a context-menu text editor: Validate returns the error
    /// message, or an empty string when the text is valid.
    /// </summary>
    public abstract class ValidationTextEditRule : IValidationRule
    {
        public abstract string Validate(string value);
    }
}
