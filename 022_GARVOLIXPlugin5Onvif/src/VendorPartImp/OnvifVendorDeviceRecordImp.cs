using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin5.Onvif.Interfaces;

namespace GARVOLIX.Plugin5.Onvif.VendorPartImp
{
    /// <summary>
    /// Device records of ONVIF devices; only authorization is injected, the record service is given as a generic argument.
    /// </summary>
    internal class OnvifVendorDeviceRecordImp : BaseVendorDeviceRecordImp<IOnvifDeviceAutorization, IOnvifDeviceRecords, string>, IOnvifVendorDeviceRecordImp
    {
        public OnvifVendorDeviceRecordImp(IOnvifDeviceAutorization deviceAutorization)
            : base(deviceAutorization)
        {
        }
    }
}
