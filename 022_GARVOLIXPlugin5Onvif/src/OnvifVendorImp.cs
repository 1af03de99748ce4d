using GARVOLIX.PluginCore.Base;
using GARVOLIX.Plugin5.Onvif.VendorPartImp;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin5.Onvif
{
    /// <summary>
    /// Vendor implementation for ONVIF devices. Sessions are keyed by string; every device call is a
    /// SOAP request over HTTP, so there is no native SDK to start or release.
    /// </summary>
    internal class OnvifVendorImp : BaseVendorImp<
            IOnvifVendorAlarmImp,
            IOnvifVendorSearchDeviceImp,
            IOnvifVendorConnectionImp,
            IOnvifVendorSettingsImp,
            IOnvifVendorStreamImp,
            IOnvifVendorDeviceRecordImp,
            IOnvifVendorPtzImp,
            string>
    {
        /// <summary>
        /// Same id as the plug-in's other services (OnvifDeviceAlarm, OnvifDeviceSearch,
        /// OnvifDeviceAutorization); they must stay equal.
        /// </summary>
        protected override int VendorId
        {
            get { return (int)Vendor.Onvif; }
        }

        protected override void InitializationInternal()
        {
            // Clients to the device, media, PTZ and event services are built per call by
            // ServiceCore; nothing is set up before the first call.
        }

        protected override void DisposeInternal()
        {
            // No native resources: the vendor parts release their own state when disposed.
        }
    }
}
