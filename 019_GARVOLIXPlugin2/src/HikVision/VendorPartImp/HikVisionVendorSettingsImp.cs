/*
 * Settings part for this vendor. It passes authorization, device settings and the device alarm to
 * BaseVendorSettingsImp, which supplies all behaviour. The generic arguments tie these objects to
 * this vendor's interfaces, with HikSessionId as the session type.
 */
using GARVOLIX.Plugin2.HikVision.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorSettingsImp : BaseVendorSettingsImp<IHikVisionDeviceAutorization, IHikVisionDeviceSettings, IHikVisionDeviceAlarm, HikSessionId>, IHikVisionVendorSettingsImp
    {
        public HikVisionVendorSettingsImp(IHikVisionDeviceAutorization deviceAutorization,
                                          IHikVisionDeviceSettings deviceSettings,
                                          IHikVisionDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceSettings, deviceAlarm)
        {        
        }
    }
}
