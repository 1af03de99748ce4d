using System;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Helper class to throw the usual argument exceptions.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Throws an ArgumentException if the object is null.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this object obj, string message = "")
        {
            if (obj == null)
                throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws an ArgumentNullException if the guid is Guid.Empty.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this Guid arg, string message = "")
        {
            if (arg == Guid.Empty)
                throw new ArgumentNullException("arg", message);
        }

        /// <summary>
        /// Throws an ArgumentNullException if the string is null or empty.
        /// </summary>
        public static void ThrowIfArgumentIsNull(this string arg, string message = "")
        {
            if (string.IsNullOrEmpty(arg))
                throw new ArgumentNullException("arg", message);
        }
    }
}
