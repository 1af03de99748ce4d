/*
 * Holds one device's login session with the Hik SDK: the login id, the alarm-channel handle, the
 * online flag, the last error and the device info. StartLoginAttempt logs in through
 * HikSdkImplementor and records the outcome. Alarm subscription and logout then reuse the stored
 * login id, so they need a successful login first. The coupled device's Disconnect and Reconnect
 * events change only the base Status.
 */
using System;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    internal sealed class HikDeviceConnection : DeviceConnection
    {
        /// <summary>
        /// -1 means no session. It is the starting login id and the value every logout attempt
        /// restores, so ToString then shows _loginId=-1.
        /// </summary>
        private const int InvalidLoginId = -1;
        /// <summary>
        /// Zero until SubscribeToAlarmAttempt runs, and zero again after
        /// UnSubscribeFromAlarmAttempt.
        /// </summary>
        private int _alarmHandle;

        private DeviceInfoV30 _deviceInfo;
        private string _errorMessage;
        private int _error;
        private bool _isOnline;
        private int _loginId = InvalidLoginId;

        internal HikDeviceConnection(Device device)
            : base(device)
        {
            // Device events set Status directly: Disconnect gives NotAvailable and Reconnect gives
            // Connected. Neither touches _isOnline or _loginId.
            device.Disconnect += DeviceOnDisconnect;
            device.Reconnect += DeviceOnReconnect;
        }

        private void DeviceOnReconnect(object sender, EventArgs eventArgs)
        {
            Status = DeviceStatuses.Connected;
        }

        private void DeviceOnDisconnect(object sender, EventArgs eventArgs)
        {
            Status = DeviceStatuses.NotAvailable;
        }

        internal int LoginId
        {
            get { return _loginId; }
        }

        public int AlarmHandle
        {
            get { return _alarmHandle; }
        }

        protected override SdkImplementor Imp
        {
            get { return HikSdkImplementor.Instance; }
        }

        public override bool IsOnline
        {
            get { return _isOnline; }
        }

        public override int Error
        {
            get { return _error; }
        }

        internal DeviceInfoV30 DeviceInfo
        {
            get { return _deviceInfo; }
        }

        internal override object Login()
        {
            DeviceInfoV30 deviceInfo;
            // Unlike StartLoginAttempt, this stores only the login id and returns the device info
            // to the caller. _isOnline and _deviceInfo stay as they were, and an SDK exception
            // propagates.
            _loginId = ((HikSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort)CoupledDevice.Port,
                CoupledDevice.UserName, CoupledDevice.Password, out deviceInfo);

            return deviceInfo;
        }

        /// <summary>
        /// If Logout throws, the login id is reset before the exception is rethrown, so later calls
        /// do not reuse a handle that may already be gone. On success the id is reset too and the
        /// connection is offline.
        /// </summary>
        protected override void LogoutAttempt()
        {
            try
            {
                Imp.Logout(LoginId);
                _isOnline = false;
            }
            finally
            {
                _loginId = InvalidLoginId;
            }
        }

        /// <summary>
        /// Logs in and records the outcome. Only GarvolixVssSdkWrapperException is turned into an
        /// offline state with an error; any other exception passes through and skips
        /// OnConnectionEstablished.
        /// </summary>
        protected override void StartLoginAttempt()
        {
            try
            {
                DeviceInfoV30 deviceInfo;
                _loginId = ((HikSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort)CoupledDevice.Port,
                    CoupledDevice.UserName, CoupledDevice.Password, out deviceInfo);

                _deviceInfo = deviceInfo;
                _isOnline = true;
            }
            catch (GarvolixVssSdkWrapperException ex)
            {
                _errorMessage = ex.Message;
                _error = ex.ErrorNumber;
                _isOnline = false;
            }

            // Runs after a success and after a caught wrapper failure alike. Listeners tell the
            // two apart through IsOnline, Error and GetLoginErrorMessage.
            OnConnectionEstablished();
        }

        protected override string GetLoginErrorMessage()
        {
            return _errorMessage;
        }

        protected override void SubscribeToAlarmAttempt()
        {
            // Uses the stored login id, so it must follow a successful StartLoginAttempt; before
            // that, -1 is passed.
            _alarmHandle = HikClient.SetupAlarmChan_V30(LoginId);
        }

        protected override void UnSubscribeFromAlarmAttempt()
        {
            HikClient.CloseAlarmChan_V30(_alarmHandle);
            // Resetting to zero keeps AlarmHandle from reporting the channel that was just closed.
            _alarmHandle = 0;
        }

        public override string ToString()
        {
            return string.Format("_loginId={0}", LoginId);
        }
    }
}
