using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Ties the alarm base logic to the ONVIF authorization and alarm (event subscription) services.
    /// </summary>
    internal class OnvifVendorAlarmImp : BaseVendorAlarmImp<IOnvifDeviceAutorization, IOnvifDeviceAlarm, string>, IOnvifVendorAlarmImp
    {
        public OnvifVendorAlarmImp(IOnvifDeviceAutorization deviceAutorization, IOnvifDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
