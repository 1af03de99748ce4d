using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    /// <summary>
    /// HikVision vendor part bound in IoCPlugin and resolved by HikVisionVendorImp.
    /// </summary>
    interface IHikVisionVendorDeviceRecordImp : IBaseVendorDeviceRecordImp<HikSessionId>
    {
    }
}
