/*
 * Adds a sealed subclass of GarvolixVssSdkWrapperException that a catch block can pick out from
 * the others. All constructors forward their arguments as-is to the base, and none adds state.
 */
namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines a GarvolixVssSdkWrapperNetworkException.
    /// </summary>
    [Serializable]
    public sealed class GarvolixVssSdkWrapperNetworkException : GarvolixVssSdkWrapperException
    {
        public GarvolixVssSdkWrapperNetworkException(Vendors vendor, int errorNumber)
           : base(vendor, errorNumber)
        { }

        public GarvolixVssSdkWrapperNetworkException(string message, Vendors vendor, int errorNumber)
           : base(message, vendor, errorNumber)
        { }

        /// <summary>
        /// Use this overload to keep the caught cause as InnerException.
        /// </summary>
        public GarvolixVssSdkWrapperNetworkException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner, vendor, errorNumber)
        { }

        /// <summary>
        /// Called by reflection during deserialization; info and context go to the base.
        /// </summary>
        private GarvolixVssSdkWrapperNetworkException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        { }
    }
}
