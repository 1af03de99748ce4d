/*
 * Starts and stops the SDK for the vendor. Initialization stores the disconnect delegate and
 * passes it to DhClient.Init, and disposal calls DhClient.Cleanup.
 */
namespace GARVOLIX.Plugin1.Dahua
{
    using System;

    using GARVOLIX.PluginCore.Base;
    using GARVOLIX.Plugin1.Dahua.VendorPartImp;
    using GARVOLIX.SdkWrapper.Dahua;
    using GARVOLIX.PluginCore.Enums;

    internal class DahuaVendorImp
        : BaseVendorImp<IDahuaVendorAlarmImp,
            IDahuaVendorSearchDeviceImp,
            IDahuaVendorConnectionImp,
            IDahuaVendorSettingsImp,
            IDahuaVendorStreamImp,
            IDahuaVendorDeviceRecordImp,
            IDahuaVendorPtzImp,
            int>
    {
        /// <summary>
        /// Static so the delegate given to native code stays reachable. Each initialization
        /// replaces it.
        /// </summary>
        private static FDisConnect _fDisConnect;

        private void DisConnectEvent(int loginId, System.Text.StringBuilder ip, int port, IntPtr dwUser)
        {
            // Closes the session of a login that the SDK reports as disconnected.
            AutoCloseSessionId(loginId);
        }

        protected override int VendorId => (int)Vendor.Dahua;

        protected override void InitializationInternal()
        {
            _fDisConnect = DisConnectEvent;
            DhClient.Init(_fDisConnect);
        }

        protected override void DisposeInternal() => DhClient.Cleanup();
    }
}
