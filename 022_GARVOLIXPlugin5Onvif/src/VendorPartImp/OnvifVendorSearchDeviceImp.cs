using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Device search needs no authorization, so only the WS-Discovery search service is injected.
    /// </summary>
    internal class OnvifVendorSearchDeviceImp : BaseVendorSearchDeviceImp<IOnvifDeviceSearch>, IOnvifVendorSearchDeviceImp
    {
        public OnvifVendorSearchDeviceImp(IOnvifDeviceSearch deviceSearch)
            : base(deviceSearch)
        {
        }
    }
}
