using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Sunell vendor part (settings) bound in IoCPlugin and resolved by SunellVendorImp.
    /// </summary>
    interface ISunellVendorSettingsImp : IBaseVendorSettingsImp<int>
    {
    }
}
