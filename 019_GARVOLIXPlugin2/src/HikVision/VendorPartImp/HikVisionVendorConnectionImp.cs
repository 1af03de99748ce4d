/*
 * Connection part for this vendor. It takes the same authorization and alarm dependencies as the
 * alarm part and hands both unchanged to BaseVendorConnectionImp.
 */
using GARVOLIX.Plugin2.HikVision.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorConnectionImp : BaseVendorConnectionImp<IHikVisionDeviceAutorization, IHikVisionDeviceAlarm, HikSessionId>, IHikVisionVendorConnectionImp
    {
        public HikVisionVendorConnectionImp(IHikVisionDeviceAutorization deviceAutorization, IHikVisionDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
