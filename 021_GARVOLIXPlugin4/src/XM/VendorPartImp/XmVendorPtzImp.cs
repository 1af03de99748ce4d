/*
 * Ties the XM authorization, device-settings and device-PTZ services to the base PTZ part; the
 * constructor only forwards all three to BaseVendorPtzImp.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.Ptz;
using GARVOLIX.Plugin4.XM.Settings;
using GARVOLIX.Plugin4.XM.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorPtzImp:BaseVendorPtzImp<IXmDeviceAutorization, IXmDeviceSettings, IXmDevicePtz, int>, IXmVendorPtzImp
    {
        #region Constructors

        public XmVendorPtzImp(IXmDeviceAutorization deviceAutorization, IXmDeviceSettings deviceSettings, IXmDevicePtz devicePtz)
            :base(deviceAutorization, deviceSettings, devicePtz)
                    {
        }

        #endregion
    }
}
