using GARVOLIX.Plugin3.Sunell.DeviceRecords;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base device records logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorDeviceRecordImp : BaseVendorDeviceRecordImp<ISunellDeviceAutorization, ISunellDeviceRecords, int>, ISunellVendorDeviceRecordImp
    {
        public SunellVendorDeviceRecordImp(ISunellDeviceAutorization deviceAutorization) : base(deviceAutorization)
        {
        }
    }
}
