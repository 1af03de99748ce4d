/*
 * Base for validators, adding a string check that subclasses use for required text such as names.
 */
using System;

namespace GARVOLIX.MarshalObjects.Validator
{
	public abstract class BaseValidator<T> : IValidator<T>
	{
		public abstract ValidationResult Validate( T element);

		/// <summary>
		/// Returns the field-empty message for null, empty or whitespace-only text and null
		/// otherwise, so a null result means the text is valid.
		/// </summary>
		public virtual string ValidateString(string name)
		{
			if (IsEmpty(name) || IsWhiteSpace(name))
			{
				return ResourceValidate.FieldIsEmptyNotWhiteSpace;
			}
			return null;
		}

		protected bool IsEmpty(string str)
		{
			if (String.IsNullOrEmpty(str))
			{
				return true;
			}
			return false;
		}

		protected bool IsWhiteSpace(string str)
		{
			if (String.IsNullOrWhiteSpace(str))
			{
				return true;
			}
			return false;
		}
	}
}
