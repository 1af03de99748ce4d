/*
 * Ties the XM authorization, device-settings and device-alarm services to the base settings part;
 * the constructor only forwards all three to BaseVendorSettingsImp.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.Plugin4.XM.SessionAutorization;
using GARVOLIX.Plugin4.XM.Settings;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorSettingsImp:BaseVendorSettingsImp<IXmDeviceAutorization, IXmDeviceSettings, IXmDeviceAlarm, int>, IXmVendorSettingsImp
    {
        #region Constructors

        public XmVendorSettingsImp(IXmDeviceAutorization deviceAutorization, IXmDeviceSettings deviceSettings, IXmDeviceAlarm deviceAlarm)
            :base(deviceAutorization, deviceSettings, deviceAlarm)
                    {
        }

        #endregion
    }
}
