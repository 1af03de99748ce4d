using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin1.Dahua.VendorPartImp
{
    /// <summary>
    /// Dahua vendor part bound in IoCPlugin and resolved by DahuaVendorImp.
    /// </summary>
    internal interface IDahuaVendorPtzImp : IBaseVendorPtzImp
    {
    }
}
