/*
 * Adds a sealed exception kind derived from GarvolixVssSdkWrapperException. Its constructors add
 * no logic of their own and forward the message, inner exception, vendor and error number to the
 * base.
 */
namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines a GarvolixVssSdkWrapperOperationException.
    /// </summary>
    [Serializable]
    public sealed class GarvolixVssSdkWrapperOperationException : GarvolixVssSdkWrapperException
    {
        public GarvolixVssSdkWrapperOperationException(Vendors vendor, int errorNumber)
           : base(vendor, errorNumber)
        { }

        public GarvolixVssSdkWrapperOperationException(string message, Vendors vendor, int errorNumber)
           : base(message, vendor, errorNumber)
        { }

        /// <summary>
        /// Chains an inner exception so the original failure stays attached.
        /// </summary>
        public GarvolixVssSdkWrapperOperationException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner, vendor, errorNumber)
        { }

        /// <summary>
        /// Deserialization path; it stays private since nothing can derive from this sealed class.
        /// </summary>
        private GarvolixVssSdkWrapperOperationException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        { }
    }
}
