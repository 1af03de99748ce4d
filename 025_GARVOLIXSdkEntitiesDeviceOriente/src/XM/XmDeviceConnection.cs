/*
 * Manages one login session to an Xm device, run synchronously through Login or on a background
 * task through StartLoginAttempt. The login id and device info returned by the SDK are kept for
 * alarm matching and for filling device attributes. The SDK error code and the online flag
 * together decide whether the connection counts as online.
 */
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
    internal class XmDeviceConnection : DeviceConnection
    {
        private int _loginId;
        private CancellationTokenSource _cancellationTokenSource;
        private H264DvrDeviceInfo _dvrDeviceInfo;
        private bool _isOnline;
        private int _error;

        internal int LoginId
        {
            get { return _loginId; }
        }

        internal H264DvrDeviceInfo DvrDeviceInfo
        {
            get { return _dvrDeviceInfo; }
        }

        internal XmDeviceConnection(Device device)
            : base(device)
        {
        }
        
        protected override SdkImplementor Imp
        {
            get { return XmSdkImplementor.Instance; }
        }
        public override bool IsOnline
        {
            // Both conditions are needed, because the success continuation sets the flag even when
            // the SDK reported an error code.
            get { return _isOnline && _error == 0; }
        }
        public override int Error
        {
            get { return _error; }
        }

        #region Overrides of DeviceConnection

        internal override object Login()
        {
             // Runs with a default token, which can never be cancelled.
             return LoginInternal();
        }

        private object LoginInternal(CancellationToken cancellationToken = new CancellationToken())
        {
            // Cancellation is checked only before and after the SDK login call; the call itself is
            // not interrupted.
            cancellationToken.ThrowIfCancellationRequested();
            
            var devInfo = new H264DvrDeviceInfo();

            // _error receives the SDK error code. The returned login id is stored whether or not
            // the login succeeded.
            _loginId = ((XmSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort) CoupledDevice.Port, CoupledDevice.UserName,
                                 CoupledDevice.Password, ref devInfo, out _error);

            cancellationToken.ThrowIfCancellationRequested();
            
            return devInfo;
        }
        protected override void LogoutAttempt()
        {
            try
            {
                // The finally block clears the online flag and the login id even if the SDK logout
                // throws.
                Imp.Logout(LoginId);
            }
            finally
            {
                _isOnline = false;
                _loginId = 0;
            }
        }

        protected override void StartLoginAttempt()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // The token is read from the field when the task runs, not when the task is created.
            var task = new Task<H264DvrDeviceInfo>(() => (H264DvrDeviceInfo)LoginInternal(_cancellationTokenSource.Token));

            // Success stores the device info and marks the connection online. Faults and
            // cancellations mark it offline. Both paths raise OnConnectionEstablished, so
            // listeners must check IsOnline.
            task.ContinueWith(task1 =>
            {
                _dvrDeviceInfo = task1.Result;
                _isOnline = true;
                OnConnectionEstablished();
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
            
            task.ContinueWith(task1 =>
            {
                _isOnline = false;
                OnConnectionEstablished();
            }, TaskContinuationOptions.NotOnRanToCompletion);

            task.Start();
        }

        protected override string GetLoginErrorMessage()
        {
            return ((XmSdkImplementor)Imp).GetLastErrorMessage(_error);
        }

        /// <summary>
        /// Does nothing before the first StartLoginAttempt. After that, it cancels the task at its
        /// next cancellation check.
        /// </summary>
        internal override void StopLogin()
        {
            if(_cancellationTokenSource != null)
                _cancellationTokenSource.Cancel();
        }

        protected override void SubscribeToAlarmAttempt()
        {
        }

        protected override void UnSubscribeFromAlarmAttempt()
        {
        }

        #endregion

    }
}
