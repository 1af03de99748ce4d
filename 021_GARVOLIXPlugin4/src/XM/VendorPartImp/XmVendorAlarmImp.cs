/*
 * Ties the XM authorization and device-alarm services to the base alarm part; the constructor only
 * forwards both to BaseVendorAlarmImp.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.Plugin4.XM.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorAlarmImp:BaseVendorAlarmImp<IXmDeviceAutorization, IXmDeviceAlarm, int>, IXmVendorAlarmImp
    {
        #region Constructors

        public XmVendorAlarmImp(IXmDeviceAutorization deviceAutorization, IXmDeviceAlarm deviceAlarm)
            :base(deviceAutorization, deviceAlarm)
                    {
        }

        #endregion
    }
}
