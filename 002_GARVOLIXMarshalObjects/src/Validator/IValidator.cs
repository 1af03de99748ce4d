namespace GARVOLIX.MarshalObjects.Validator
{
  /// <summary>
  /// Validator to designate an object as one that can be validated on some custom rules, and not only on the fields' custom attributes
  /// </summary>
  public interface IValidator<T>
  {
    /// <summary>
    /// Method that returns the result of the validation to the validator consumer. It was made generic to allow for the validator to be more
    /// reusable.
    /// </summary>
    /// <param name="element">The element to validate</param>
    ValidationResult Validate(T element);
  }
}
