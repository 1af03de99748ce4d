using System;

namespace GARVOLIX.Synchronization.Helpers
{
    /// <summary>
    /// Helper class to throw exceptions. 
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Throws an ArgumentException if the object is null.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this object obj, string message = "")
        {
            // Boxed values count too; the text goes in as the exception message, not as a
            // parameter name.
            if (obj == null)
                throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws an ArgumentException if the date is DateTime.MinValue.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this DateTime obj, string message = "")
        {
            // DateTime cannot be null, so DateTime.MinValue is taken to mean "not set".
            if (obj == DateTime.MinValue)
                throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws an ArgumentException if the value is zero.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this int obj, string message = "")
        {
            // Zero counts as missing, so a real value of zero is rejected as well.
            if (obj == default(int))
                throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws an ArgumentNullException if the value is zero.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this long arg, string message = "")
        {
            // The type is ArgumentNullException, which derives from ArgumentException, so handlers
            // for the other overloads still catch it.
            if (arg == default(long))
                throw new ArgumentNullException("arg", message);
        }

        /// <summary>
        /// Throws an ArgumentNullException if the string is null or empty.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this string arg, string message = "")
        {
            // An empty string is rejected the same way as null.
            if (string.IsNullOrEmpty(arg))
                throw new ArgumentNullException("arg", message);
        }
    }
}
