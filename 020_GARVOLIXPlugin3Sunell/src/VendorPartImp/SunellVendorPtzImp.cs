using GARVOLIX.Plugin3.Sunell.Ptz;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.Settings;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base PTZ logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorPtzImp : BaseVendorPtzImp<ISunellDeviceAutorization, ISunellDeviceSettings, ISunellDevicePtz, int>, ISunellVendorPtzImp
    {
        public SunellVendorPtzImp(ISunellDeviceAutorization deviceAutorization, ISunellDeviceSettings deviceSettings, ISunellDevicePtz devicePtz) : base(deviceAutorization, deviceSettings, devicePtz)
        {
        }
    }
}
