/*
 * Links the Dahua session holder to the base authorization flow. It allows an authorized
 * connection only when the device's login and password are both non-empty.
 */
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    internal sealed class DahuaDeviceAutorization : BaseDeviceAutorization<IDahuaSessionHolder, IDahuaSessionAutorization,int>,IDahuaDeviceAutorization
    {
        public DahuaDeviceAutorization(IDahuaSessionHolder autorizationHolder) : base(autorizationHolder)
        {
        }

        protected override int VendorId => (int)Vendor.Dahua;

        protected override bool CanConnectingWithAutorization(DeviceInfo deviceInfo)
        {
            // A null or empty value in either field counts as missing and rejects the
            // authorization path.
            return !string.IsNullOrEmpty(deviceInfo.AutorizationInfo.Login)
                && !string.IsNullOrEmpty(deviceInfo.AutorizationInfo.Password);
        }
    }
}
