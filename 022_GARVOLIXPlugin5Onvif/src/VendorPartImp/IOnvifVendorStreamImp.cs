using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// ONVIF vendor part bound in IoCPlugin and resolved by OnvifVendorImp.
    /// </summary>
    public interface IOnvifVendorStreamImp : IBaseVendorStreamImp<string>
    {
    }
}
