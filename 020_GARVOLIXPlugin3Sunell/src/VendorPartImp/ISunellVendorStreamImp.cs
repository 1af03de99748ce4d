using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Sunell vendor part (live streams) bound in IoCPlugin and resolved by SunellVendorImp.
    /// </summary>
    interface ISunellVendorStreamImp : IBaseVendorStreamImp<int>
    {
    }
}
