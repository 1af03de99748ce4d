/*
 * Stream part for this vendor. Only the authorization object goes to BaseVendorStreamImp, while
 * the device stream interface is given solely as a generic argument.
 */
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Streams;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorStreamImp : BaseVendorStreamImp<IHikVisionDeviceAutorization, IHikVisionDeviceStream, HikSessionId>, IHikVisionVendorStreamImp
    {
        public HikVisionVendorStreamImp(IHikVisionDeviceAutorization deviceAutorization) : base(deviceAutorization)
        {
        }
    }
}
