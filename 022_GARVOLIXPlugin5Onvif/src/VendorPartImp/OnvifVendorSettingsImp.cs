using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Settings of ONVIF devices; it takes the alarm service alongside authorization and device settings.
    /// </summary>
    internal class OnvifVendorSettingsImp : BaseVendorSettingsImp<IOnvifDeviceAutorization, IOnvifDeviceSettings, IOnvifDeviceAlarm, string>, IOnvifVendorSettingsImp
    {
        public OnvifVendorSettingsImp(IOnvifDeviceAutorization deviceAutorization, IOnvifDeviceSettings deviceSettings, IOnvifDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceSettings, deviceAlarm)
        {
        }
    }
}
