/*
 * Sets up and tears down the SDK for this vendor and closes sessions the SDK reports as lost.
 * InitializationInternal initializes the client, sets the connection timing and registers
 * ExceptionCallBack, and DisposeInternal releases the SDK with Cleanup.
 */
using System;
using GARVOLIX.Plugin2.HikVision.VendorPartImp;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.Plugin2.HikVision.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;

namespace GARVOLIX.Plugin2.HikVision
{
    internal class HikVisionVendorImp : BaseVendorImp<IHikVisionVendorAlarmImp, IHikVisionVendorSearchDeviceImp, IHikVisionVendorConnectionImp,
        IHikVisionVendorSettingsImp, IHikVisionVendorStreamImp, IHikVisionVendorDeviceRecordImp, 
        IHikVisionVendorPtzImp, HikSessionId>
    {
        private FExceptionCallBack _cbExceptionCallBack;

        protected override int VendorId { get { return (int)Vendor.HikVision; } }

        protected override void InitializationInternal()
        {
            HikClient.Init();
            HikClient.SetConnectTime(3000, 0);

            // Held in a field so the delegate given to the SDK stays referenced for as long as
            // this object lives.
            _cbExceptionCallBack = ExceptionCallBack;
            HikClient.SetExceptionCallBack_V30(_cbExceptionCallBack);
        }

        private void ExceptionCallBack(HikExceptionMessageTypes messageType, int userId, int handle, IntPtr pUser)
        {
            try
            {
                // Only alarm-reconnect notifications are acted on; the user id they carry is
                // wrapped as a session id and that session is closed, and all other message types
                // are ignored.
                if (messageType == HikExceptionMessageTypes.EXCEPTION_ALARMRECONNECT)
                {
                    var sessionId = new HikSessionId(userId);
                    AutoCloseSessionId(sessionId);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged with their message and source and then swallowed, so none
                // propagate out of the callback.
                _logger.Error(e.Message);
                _logger.Error(e.Source);
            }
        }

        protected override void DisposeInternal()
        {
            HikClient.Cleanup();
        }
    }
}
