using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Sunell vendor part (connection) bound in IoCPlugin and resolved by SunellVendorImp.
    /// </summary>
    interface ISunellVendorConnectionImp : IBaseVendorConnectionImp<int>
    {
    }
}
