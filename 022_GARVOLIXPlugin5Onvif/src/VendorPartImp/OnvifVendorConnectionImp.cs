using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Connection handling for ONVIF devices; it also takes the alarm service, so connection handling can reach device alarms.
    /// </summary>
    internal class OnvifVendorConnectionImp : BaseVendorConnectionImp<IOnvifDeviceAutorization, IOnvifDeviceAlarm, string>, IOnvifVendorConnectionImp
    {
        public OnvifVendorConnectionImp(IOnvifDeviceAutorization deviceAutorization, IOnvifDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
