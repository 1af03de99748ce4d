namespace GARVOLIX.SdkWrapper
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the wrapper exceptions: a failed native SDK call, with the vendor whose SDK failed
    /// and that SDK's own error number (0 where the reason did not come from the SDK's error
    /// code).
    /// </summary>
    [Serializable]
    public class GarvolixVssSdkWrapperException : Exception
    {
        private const string VendorKey = "Vendor";
        private const string ErrorNumberKey = "ErrorNumber";

        public GarvolixVssSdkWrapperException(Vendors vendor, int errorNumber)
        {
            Vendor = vendor;
            ErrorNumber = errorNumber;
        }

        public GarvolixVssSdkWrapperException(string message, Vendors vendor, int errorNumber)
           : base(message)
        {
            Vendor = vendor;
            ErrorNumber = errorNumber;
        }

        public GarvolixVssSdkWrapperException(string message, Exception inner, Vendors vendor, int errorNumber)
           : base(message, inner)
        {
            Vendor = vendor;
            ErrorNumber = errorNumber;
        }

        /// <summary>
        /// Restores the vendor and error number written by GetObjectData.
        /// </summary>
        protected GarvolixVssSdkWrapperException(
           SerializationInfo info,
           StreamingContext context)
           : base(info, context)
        {
            Vendor = (Vendors)info.GetInt32(VendorKey);
            ErrorNumber = info.GetInt32(ErrorNumberKey);
        }

        public Vendors Vendor { get; private set; }

        public int ErrorNumber { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(VendorKey, (int)Vendor);
            info.AddValue(ErrorNumberKey, ErrorNumber);
        }
    }
}
