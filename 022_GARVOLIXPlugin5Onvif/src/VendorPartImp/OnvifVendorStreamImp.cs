using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Streams are resolved through IOnvifDeviceStream; only authorization is injected here.
    /// </summary>
    internal class OnvifVendorStreamImp : BaseVendorStreamImp<IOnvifDeviceAutorization, IOnvifDeviceStream, string>, IOnvifVendorStreamImp
    {
        public OnvifVendorStreamImp(IOnvifDeviceAutorization deviceAutorization)
            : base(deviceAutorization)
        {
        }
    }
}
