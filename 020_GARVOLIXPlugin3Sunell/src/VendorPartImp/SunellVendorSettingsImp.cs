using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.Settings;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base settings logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorSettingsImp : BaseVendorSettingsImp<ISunellDeviceAutorization, ISunellDeviceSettings, ISunellDeviceAlarm, int>, ISunellVendorSettingsImp
    {
        public SunellVendorSettingsImp(ISunellDeviceAutorization deviceAutorization, ISunellDeviceSettings deviceSettings, ISunellDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceSettings, deviceAlarm)
        {
        }
    }
}
