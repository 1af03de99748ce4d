using GARVOLIX.Plugin3.Sunell.Interfaces;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base device search logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorSearchDeviceImp : BaseVendorSearchDeviceImp<ISunellDeviceSearch>, ISunellVendorSearchDeviceImp
    {
        public SunellVendorSearchDeviceImp(ISunellDeviceSearch deviceSearch) : base(deviceSearch)
        {
        }
    }
}
