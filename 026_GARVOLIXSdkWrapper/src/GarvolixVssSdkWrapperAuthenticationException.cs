/*
 * Adds a sealed exception type under GarvolixVssSdkWrapperException that callers can catch on its
 * own. Each constructor passes its arguments unchanged to the matching base constructor, so the
 * vendor and error number are always supplied.
 */
namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines a GarvolixVssSdkWrapperAuthenticationException.
    /// </summary>
    [Serializable]
    public sealed class GarvolixVssSdkWrapperAuthenticationException : GarvolixVssSdkWrapperException
    {
        public GarvolixVssSdkWrapperAuthenticationException(Vendors vendor, int errorNumber)
           : base(vendor, errorNumber)
        { }

        public GarvolixVssSdkWrapperAuthenticationException(string message, Vendors vendor, int errorNumber)
           : base(message, vendor, errorNumber)
        { }

        /// <summary>
        /// The inner exception keeps the underlying failure attached as the cause.
        /// </summary>
        public GarvolixVssSdkWrapperAuthenticationException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner, vendor, errorNumber)
        { }

        /// <summary>
        /// Serialization constructor: private is enough because the class is sealed, and the
        /// runtime finds it by reflection.
        /// </summary>
        private GarvolixVssSdkWrapperAuthenticationException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        { }
    }
}
