/*
 * Adds a sealed exception type under GarvolixVssSdkWrapperException so this category can be caught
 * apart from the others. Every constructor forwards to the base with identical arguments.
 */
namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines a GarvolixVssSdkWrapperPlayerException.
    /// </summary>
    [Serializable]
    public sealed class GarvolixVssSdkWrapperPlayerException : GarvolixVssSdkWrapperException
    {
        public GarvolixVssSdkWrapperPlayerException(Vendors vendor, int errorNumber)
          : base(vendor, errorNumber)
        { }

        public GarvolixVssSdkWrapperPlayerException(string message, Vendors vendor, int errorNumber)
           : base(message, vendor, errorNumber)
        { }

        /// <summary>
        /// The inner parameter becomes the cause recorded on the base exception.
        /// </summary>
        public GarvolixVssSdkWrapperPlayerException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner, vendor, errorNumber)
        { }

        /// <summary>
        /// Reached only through reflection when the exception is deserialized; info and context
        /// pass straight to the base.
        /// </summary>
        private GarvolixVssSdkWrapperPlayerException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        { }
    }
}
