/*
 * Device-search part for this vendor. It hands the search object to BaseVendorSearchDeviceImp and
 * takes no authorization or session type.
 */
using GARVOLIX.Plugin2.HikVision.Search;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorSearchDeviceImp : BaseVendorSearchDeviceImp<IHikVisionDeviceSearch>, IHikVisionVendorSearchDeviceImp
    {
        public HikVisionVendorSearchDeviceImp(IHikVisionDeviceSearch deviceSearch) : base(deviceSearch)
        {
        }
    }
}
