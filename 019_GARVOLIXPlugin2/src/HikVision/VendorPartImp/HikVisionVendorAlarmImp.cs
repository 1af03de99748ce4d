/*
 * Alarm part for this vendor. It forwards the device authorization and alarm objects to
 * BaseVendorAlarmImp, which supplies all behaviour, with HikSessionId as the session type.
 */
using GARVOLIX.Plugin2.HikVision.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorAlarmImp : BaseVendorAlarmImp<IHikVisionDeviceAutorization, IHikVisionDeviceAlarm, HikSessionId>, IHikVisionVendorAlarmImp
    {
        public HikVisionVendorAlarmImp(IHikVisionDeviceAutorization deviceAutorization, IHikVisionDeviceAlarm deviceAlarm) : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
