using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// PTZ of ONVIF devices, built from authorization, device settings and the PTZ service.
    /// </summary>
    internal class OnvifVendorPtzImp : BaseVendorPtzImp<IOnvifDeviceAutorization, IOnvifDeviceSettings, IOnvifDevicePtz, string>, IOnvifVendorPtzImp
    {
        public OnvifVendorPtzImp(IOnvifDeviceAutorization deviceAutorization, IOnvifDeviceSettings deviceSettings, IOnvifDevicePtz devicePtz)
            : base(deviceAutorization, deviceSettings, devicePtz)
        {
        }
    }
}
