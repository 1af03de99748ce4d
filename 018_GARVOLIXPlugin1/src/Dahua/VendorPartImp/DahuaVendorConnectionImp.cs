/*
 * Dahua implementation of the base connection service, with the Dahua authorization and alarm
 * interfaces and int as its type arguments.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Регистрация устройства на получение событий - реализация для dahua
    /// </summary>
    internal class DahuaVendorConnectionImp : BaseVendorConnectionImp<IDahuaDeviceAutorization, IDahuaDeviceAlarm, int>,
        IDahuaVendorConnectionImp
    {
        /// <summary>
        /// Only forwards both dependencies to the base class; Ninject creates a new instance for
        /// each resolution.
        /// </summary>
        public DahuaVendorConnectionImp(IDahuaDeviceAutorization deviceAutorization, IDahuaDeviceAlarm deviceAlarm)
            : base(deviceAutorization, deviceAlarm)
        {
        }
    }
}
