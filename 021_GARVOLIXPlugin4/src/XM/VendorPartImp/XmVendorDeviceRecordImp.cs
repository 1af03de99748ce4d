/*
 * Ties the XM authorization service to the base device-record part for IXmDeviceRecords; the
 * constructor only forwards it.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.DeviceRecords;
using GARVOLIX.Plugin4.XM.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorDeviceRecordImp:BaseVendorDeviceRecordImp<IXmDeviceAutorization, IXmDeviceRecords, int>, IXmVendorDeviceRecordImp
    {
        public XmVendorDeviceRecordImp(IXmDeviceAutorization deviceAutorization)
            :base(deviceAutorization)
        {
        }
    }
}
