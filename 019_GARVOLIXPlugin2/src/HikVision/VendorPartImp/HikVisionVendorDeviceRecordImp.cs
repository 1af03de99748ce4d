/*
 * Device-record part for this vendor. Only the authorization object reaches
 * BaseVendorDeviceRecordImp through the constructor; the records interface appears only as a
 * generic type argument.
 */
using GARVOLIX.Plugin2.HikVision.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin2.HikVision.VendorPartImp
{
    class HikVisionVendorDeviceRecordImp : BaseVendorDeviceRecordImp<IHikVisionDeviceAutorization, IHikVisionDeviceRecords, HikSessionId>, IHikVisionVendorDeviceRecordImp
    {
        public HikVisionVendorDeviceRecordImp(IHikVisionDeviceAutorization deviceAutorization) : base(deviceAutorization)
        {
        }
    }
}
