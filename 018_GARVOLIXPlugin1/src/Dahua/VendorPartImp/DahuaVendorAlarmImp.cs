using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Уведомления об срабатывании тревожных событий от устройства - реализация для dahua
    /// </summary>
    internal class DahuaVendorAlarmImp : BaseVendorAlarmImp<IDahuaDeviceAutorization, IDahuaDeviceAlarm, int>,
        IDahuaVendorAlarmImp
    {
        /// <summary>
        /// All behavior comes from the base class; this class only fixes the generic types for this
        /// vendor.
        /// </summary>
        public DahuaVendorAlarmImp(IDahuaDeviceAutorization deviceAutorization, IDahuaDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
