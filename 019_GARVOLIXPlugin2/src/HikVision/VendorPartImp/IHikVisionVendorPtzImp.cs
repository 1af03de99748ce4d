using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    /// <summary>
    /// HikVision vendor part bound in IoCPlugin and resolved by HikVisionVendorImp.
    /// </summary>
    interface IHikVisionVendorPtzImp : IBaseVendorPtzImp
    {
    }
}
