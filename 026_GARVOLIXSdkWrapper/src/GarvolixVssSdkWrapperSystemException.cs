/*
 * Adds a sealed subclass of GarvolixVssSdkWrapperException for one category of failure. Like its
 * siblings, it only forwards constructor arguments to the base and holds no extra fields.
 */
namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines a GarvolixVssSdkWrapperSystemException.
    /// </summary>
    [Serializable]
    public sealed class GarvolixVssSdkWrapperSystemException : GarvolixVssSdkWrapperException
    {
        public GarvolixVssSdkWrapperSystemException(Vendors vendor, int errorNumber)
           : base(vendor, errorNumber)
        { }

        public GarvolixVssSdkWrapperSystemException(string message, Vendors vendor, int errorNumber)
           : base(message, vendor, errorNumber)
        { }

        /// <summary>
        /// Wraps a lower-level exception as the inner cause.
        /// </summary>
        public GarvolixVssSdkWrapperSystemException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner, vendor, errorNumber)
        { }

        /// <summary>
        /// Required alongside Serializable; the runtime invokes this private constructor when
        /// rebuilding the object.
        /// </summary>
        private GarvolixVssSdkWrapperSystemException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        { }
    }
}
