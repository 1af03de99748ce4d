using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    /// <summary>
    /// XM vendor part bound in IoCPlugin and resolved by XmVendorImp.
    /// </summary>
    interface IXmVendorConnectionImp : IBaseVendorConnectionImp<int>
    {
    }
}
