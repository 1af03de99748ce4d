using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;
using GARVOLIX.Plugin1.Dahua.Streams;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Сервис по работе с устройством для просмотра видеоданных - реализация для Dahua
    /// </summary>
    internal class DahuaVendorStreamImp : BaseVendorStreamImp<IDahuaDeviceAutorization, IDahuaDeviceStream, int>, IDahuaVendorStreamImp
    {
        /// <summary>
        /// Stream behavior comes from the base class, with the device stream type fixed through the
        /// generic argument.
        /// </summary>
        public DahuaVendorStreamImp(IDahuaDeviceAutorization deviceAutorization) : base(deviceAutorization)
        {
        }
    }
}
