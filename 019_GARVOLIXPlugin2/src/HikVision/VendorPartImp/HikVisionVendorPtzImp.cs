/*
 * PTZ part for this vendor. It passes authorization, device settings and the PTZ object to
 * BaseVendorPtzImp, whose generic arguments tie them to this vendor's interfaces and to
 * HikSessionId sessions.
 */
using GARVOLIX.Plugin2.HikVision.Ptz;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorPtzImp : BaseVendorPtzImp<IHikVisionDeviceAutorization, IHikVisionDeviceSettings, IHikVisionDevicePtz, HikSessionId>, IHikVisionVendorPtzImp
    {
        public HikVisionVendorPtzImp(IHikVisionDeviceAutorization deviceAutorization,
                                    IHikVisionDeviceSettings deviceSettings,
                                    IHikVisionDevicePtz devicePtz) : base(deviceAutorization, deviceSettings, devicePtz)
        {
        }
    }
}
