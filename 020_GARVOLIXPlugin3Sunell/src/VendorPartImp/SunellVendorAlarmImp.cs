using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base alarm listening logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorAlarmImp : BaseVendorAlarmImp<ISunellDeviceAutorization, ISunellDeviceAlarm, int>, ISunellVendorAlarmImp
    {
        public SunellVendorAlarmImp(ISunellDeviceAutorization deviceAutorization, ISunellDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
