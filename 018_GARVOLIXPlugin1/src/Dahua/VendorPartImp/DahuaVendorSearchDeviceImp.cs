using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin1.Dahua.Interfaces;

namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Поиск устройств в сети - реализация для dahua
    /// </summary>
    internal class DahuaVendorSearchDeviceImp : BaseVendorSearchDeviceImp<IDahuaDeviceSearch>, IDahuaVendorSearchDeviceImp
    {
        /// <summary>
        /// Search behavior comes entirely from the base class.
        /// </summary>
        public DahuaVendorSearchDeviceImp(IDahuaDeviceSearch deviceSearch) : base(deviceSearch)
        {
        }
    }
}
