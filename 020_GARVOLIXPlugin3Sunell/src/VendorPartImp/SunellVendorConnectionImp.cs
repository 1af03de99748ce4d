using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base connection logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorConnectionImp : BaseVendorConnectionImp<ISunellDeviceAutorization, ISunellDeviceAlarm, int>, ISunellVendorConnectionImp
    {
        public SunellVendorConnectionImp(ISunellDeviceAutorization deviceAutorization, ISunellDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
