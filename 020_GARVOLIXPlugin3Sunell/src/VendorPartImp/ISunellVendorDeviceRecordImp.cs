using GARVOLIX.PluginCore.Base.VendorPartImp;
namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Sunell vendor part (device records) bound in IoCPlugin and resolved by SunellVendorImp.
    /// </summary>
    interface ISunellVendorDeviceRecordImp : IBaseVendorDeviceRecordImp<int>
    {
    }
}
