/*
 * Dahua implementation of the base archive service, with the Dahua authorization and records
 * interfaces and int as its type arguments.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.DeviceRecords;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Сервис работы с архивом видеоданных - реализация для dahua
    /// </summary>
    internal class DahuaVendorDeviceRecordImp : BaseVendorDeviceRecordImp<IDahuaDeviceAutorization, IDahuaDeviceRecords, int>,
        IDahuaVendorDeviceRecordImp
    {
        /// <summary>
        /// Takes only the authorization dependency; the records type appears solely as a generic
        /// argument.
        /// </summary>
        public DahuaVendorDeviceRecordImp(IDahuaDeviceAutorization deviceAutorization)
            : base(deviceAutorization)
        {
        }
    }
}
