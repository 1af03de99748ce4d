/*
 * Ties the XM authorization and device-alarm services to the base connection part; the constructor
 * only forwards both to BaseVendorConnectionImp.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.Plugin4.XM.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorConnectionImp:BaseVendorConnectionImp<IXmDeviceAutorization, IXmDeviceAlarm, int>, IXmVendorConnectionImp
    {
        #region Constructors

        public XmVendorConnectionImp(IXmDeviceAutorization deviceAutorization, IXmDeviceAlarm deviceAlarm)
            :base(deviceAutorization, deviceAlarm)
                    {
        }

        #endregion
    }
}
