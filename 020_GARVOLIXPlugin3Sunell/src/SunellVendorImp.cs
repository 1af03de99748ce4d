using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.Interfaces;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.VendorPartImp;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.SdkWrapper.Sunell;

namespace GARVOLIX.Plugin3.Sunell
{
    /// <summary>
    /// Opens the SDK's CMS handle for the whole process, hands it to the search and alarm parts,
    /// and closes the sessions of a device the SDK's online service reports as gone offline.
    /// </summary>
    internal class SunellVendorImp : BaseVendorImp<ISunellVendorAlarmImp, ISunellVendorSearchDeviceImp, ISunellVendorConnectionImp,
        ISunellVendorSettingsImp, ISunellVendorStreamImp, ISunellVendorDeviceRecordImp,
        ISunellVendorPtzImp, int>
    {
        private int _cmsHandle;

        /// <summary>
        /// Kept in a field so the delegate stays alive while the SDK can still call it; null while
        /// the online service is not running.
        /// </summary>
        private FDeviceStateCallBack _cbDeviceStateCallBack;

        protected override int VendorId { get { return (int)Vendor.Sunell; } }

        /// <summary>
        /// Runs before the alarm part is initialized, so the alarm center opens on this handle.
        /// </summary>
        protected override void InitializationInternal()
        {
            _cmsHandle = SunellClient.CmsInit();
            IoCPluginCore.Instance.Get<ISunellDeviceSearch>().SetHandle(_cmsHandle);
            IoCPluginCore.Instance.Get<ISunellDeviceAlarm>().SetHandle(_cmsHandle);

            // The online service listens for device broadcasts on a local IPv4 address; without a
            // network card there is nothing to listen on.
            var localIp = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(address => address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address));
            if (localIp == null)
            {
                return;
            }

            _cbDeviceStateCallBack = DeviceStateCallBack;
            SunellClient.DeviceOnlineServiceSetDeviceStateCallback(_cmsHandle, _cbDeviceStateCallBack);
            SunellClient.DeviceOnlineServiceSetBroadcastListenAddr(_cmsHandle, localIp.ToString());
            SunellClient.DeviceOnlineServiceStart(_cmsHandle);
        }

        /// <summary>
        /// Called on an SDK thread; exceptions are logged so none reaches native code.
        /// </summary>
        private int DeviceStateCallBack(int cmsHandle, ref DeviceStateInfo deviceStateInfo, IntPtr dwUser)
        {
            try
            {
                // Any nonzero state counts as online; only a device gone offline closes sessions.
                if (deviceStateInfo.btOnlineState == 0)
                {
                    // As the other vendors' disconnect callbacks do, each session of the device is
                    // closed in every part: its alarm keys report an error, its streams close.
                    var sessionHolder = IoCPluginCore.Instance.Get<ISunellSessionHolder>();
                    var sessionIds = sessionHolder.GetKeysBySessionId(deviceStateInfo.stInetAddr.hostIP, deviceStateInfo.stInetAddr.port)
                        .Select(sessionHolder.GetByKey).Where(session => session != null).Select(session => session.SessionId).Distinct().ToList();
                    foreach (var sessionId in sessionIds)
                    {
                        AutoCloseSessionId(sessionId);
                    }

                    var deviceAutorization = IoCPluginCore.Instance.Get<ISunellDeviceAutorization>();
                    deviceAutorization.AutoCloseSessionId(deviceStateInfo.stInetAddr.hostIP, deviceStateInfo.stInetAddr.port);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
            }
            return 0;
        }

        protected override void DisposeInternal()
        {
            if (_cbDeviceStateCallBack != null)
            {
                SunellClient.DeviceOnlineServiceStop(_cmsHandle);
                _cbDeviceStateCallBack = null;
            }
            SunellClient.CmsUnInit(_cmsHandle);
        }
    }
}
