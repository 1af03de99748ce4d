/*
 * Holds one Dahua login session for a Device. Login logs in synchronously, stores the login id and
 * marks the session online when the id is positive. StartLoginAttempt starts an asynchronous login
 * whose HaveLogin callback stores the id, online flag, extended device info and error, then raises
 * OnConnectionEstablished. StopLogin cancels a pending asynchronous login, LogoutAttempt ends the
 * session, and alarm listening is keyed by the login id.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    #region Using Directives

    using System;
    using System.Text;

    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.SdkWrapper.Dahua;

    #endregion

    internal sealed class DahuaDeviceConnection : DeviceConnection
    {
        #region Fields

        private int _loginId;

        private NetDeviceInfoEx _netDeviceInfoEx;

        /// <summary>
        /// Created once and kept in a field so the delegate handed to the SDK stays reachable for
        /// as long as this connection.
        /// </summary>
        private FHaveLogin _cbHaveLogin;

        /// <summary>
        /// Non-zero only while an asynchronous login is pending; the callback and StopLogin reset
        /// it to 0.
        /// </summary>
        private int _startLoginId;

        private int _error;

        /// <summary>
        /// The SDK's online flag: 1 means online.
        /// </summary>
        private int _bOnline;
        #endregion

        #region Constructors

        internal DahuaDeviceConnection(Device device)
            : base(device)
        {           
        }

        #endregion

        #region Properties and indexers

        internal int LoginId
        {
            get
            {
                return _loginId;
            }
        }

        protected override SdkImplementor Imp
        {
            get
            {
                return DahuaSdkImplementor.Instance;
            }
        }

        internal NetDeviceInfoEx NetDeviceInfoEx
        {
            get
            {
                return _netDeviceInfoEx;
            }
        }

        public override int Error
        {
            get
            {
                return _error;
            }
        }

        public override bool IsOnline
        {
            get
            {
                // Being online requires both the flag equal to 1 and no error reported by the
                // callback.
                return _bOnline == 1 && Error == 0;
            }
        }

        #endregion

        #region Methods

        internal override object Login()
        {
            NetDeviceInfo netDeviceInfo;

            _loginId = ((DahuaSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort)CoupledDevice.Port, 
                CoupledDevice.UserName, CoupledDevice.Password, out netDeviceInfo);

            // A zero or negative id leaves _bOnline as it was, which may be a value from an
            // earlier callback.
            if (_loginId > 0)
                _bOnline = 1;

            return netDeviceInfo;
        }

        // ReSharper disable once InconsistentNaming
        private void HaveLogin(
            int loginId, 
            StringBuilder ip, 
            int port, 
            int bOnline, 
            NetDeviceInfoEx netDeviceInfoEx, 
            int error,
            IntPtr dwUser,
            IntPtr reserved)
        {
            // Clearing the pending id first makes a later StopLogin skip the SDK cancel call.
            _startLoginId = 0;
            _loginId = loginId;     
            _bOnline = bOnline;
            _netDeviceInfoEx = netDeviceInfoEx;
            _error = error;

           OnConnectionEstablished();
        }

        protected override void LogoutAttempt()
        {
            // An id of 0 means no session, so there is nothing to log out.
            if (_loginId == 0)
                return;

            try
            {
                Imp.Logout(LoginId);
            }
            finally
            {
                // Reset in finally so the id is dropped even when Logout throws.
                _loginId = 0;
            }
        }

        protected override void StartLoginAttempt()
        {
            if (_cbHaveLogin == null)
            {
                _cbHaveLogin = HaveLogin;
            }

            _startLoginId = ((DahuaSdkImplementor)Imp).StartLogin(CoupledDevice.IP, (ushort)CoupledDevice.Port,
                CoupledDevice.UserName, CoupledDevice.Password, _cbHaveLogin);
        }

        protected override string GetLoginErrorMessage()
        {
            return DhClient.GetLoginErrorMessage(Error);
        }

        internal override void StopLogin()
        {
            base.StopLogin();

            // The base StopLogin always runs; the SDK cancel runs only while a login is pending,
            // and its exceptions are swallowed.
            if (_startLoginId == 0)
                return;

            try
            {
                ((DahuaSdkImplementor)Imp).StopLogin(_startLoginId);
            }
            catch
            {

            }
            finally
            {
                _startLoginId = 0;
            }
        }

        protected override void SubscribeToAlarmAttempt()
        {
            // Uses the current login id, which is 0 before any login succeeds.
            DhClient.StartListenEx(LoginId);
        }

        protected override void UnSubscribeFromAlarmAttempt()
        {
            DhClient.StopListen(LoginId);
        }

        public override string ToString()
        {
            return string.Format("_loginId={0}", LoginId);
        }
        #endregion
    }
}
