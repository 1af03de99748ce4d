/*
 * Sets up and tears down the XM SDK for the vendor. Initialization registers a disconnect callback
 * with XmClient and sets connection timing, and disposal calls Cleanup. When the SDK reports a
 * lost login, the matching session is closed, and failures there are logged rather than thrown.
 */
using System;
using System.Text;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base;
using GARVOLIX.Plugin4.XM.VendorPartImp;
using GARVOLIX.SdkWrapper.XM;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin4.XM
{
    internal class XmVendorImp:BaseVendorImp<
            IXmVendorAlarmImp, 
            IXmVendorSearchDeviceImp, 
            IXmVendorConnectionImp, 
            IXmVendorSettingsImp, 
            IXmVendorStreamImp, 
            IXmVendorDeviceRecordImp, 
            IXmVendorPtzImp,
            int>
    {
        #region Fields

        /// <summary>
        /// The delegate passed to Init is stored in this field so that it stays referenced while
        /// the SDK may call it.
        /// </summary>
        private fDisConnect _fDisConnect;

        #endregion

        #region Methods

        private void DisConnectEvent(int loginId, StringBuilder dvrIp, int port, IntPtr user)
        {
            try
            {
                AutoCloseSessionId(loginId);
            }
            catch (System.Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.Source);
            }
        }

        protected override int VendorId
        {
            get { return (int)Vendor.Xm; }
        }

        protected override void InitializationInternal()
        {
            _fDisConnect = DisConnectEvent;
            XmClient.Init(_fDisConnect);

            XmClient.SetConnectionTime(5000,3);
        }

        protected override void DisposeInternal()
        {
            XmClient.Cleanup();
        }

        #endregion
    }
}
