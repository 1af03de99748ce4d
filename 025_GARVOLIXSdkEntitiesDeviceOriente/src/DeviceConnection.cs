using System;
using System.ComponentModel;
using System.Threading;
using NLog;
using Timer = System.Threading.Timer;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public abstract class DeviceConnection : INotifyPropertyChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Device which establish current connection
        /// </summary>
        private readonly Device _device;

        public abstract bool IsOnline { get; }

        /// <summary>
        /// Timer which schedules the next connection attempt
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Flag which indicate that authorization in progress
        /// </summary>
        private int _isAuthorizationInProgress;

        /// <summary>
        /// Device status
        /// </summary>
        private DeviceStatuses _status;
        protected abstract SdkImplementor Imp { get; }

        /// <summary>
        /// Reflect whether there is an error
        /// </summary>
        public abstract int Error { get; }

        /// <summary>
        /// Thread performing login connection attempt
        /// </summary>
        private Thread _loginAttemptThread;

        /// <summary>
        /// Called then device connection is changed
        /// </summary>
        internal event EventHandler ConnectionEstablished;

        /// <summary>
        /// Connection attempts reflect how much times device client trying to connect to device 
        /// </summary>
        private int _authAttempts;

        /// <summary>
        /// Flag which indicates that alarm listen enabled
        /// </summary>
        private bool _isListenActive;

        /// <summary>
        /// Flag which indicates that only one attempt to login performing
        /// </summary>
        private int _performOnlyOneAttempt;

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        protected DeviceConnection(Device device)
        {
            _device = device;
            // Created disarmed. It is armed only after a failed login.
            _timer = new Timer(TimerConnectionCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        #region Accessors

        /// <summary>
        /// Device which establish current connection
        /// </summary>
        internal Device CoupledDevice
        {
            get { return _device; }
        }

        /// <summary>
        /// Device status
        /// </summary>
        public DeviceStatuses Status
        {
            get { return _status; }
            protected set
            {
                // Listeners are notified only on an actual change.
                if (_status == value) return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Human readable message which indicate error which occurred with client
        /// </summary>
        public string Message
        {
            get { return GetLoginErrorMessage(); }
            // The assigned value is ignored. Setting only raises the notification, and the getter
            // always reads GetLoginErrorMessage.
            protected set { OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// Connection attempts reflect how much times device client trying to connect to device 
        /// </summary>
        public int AuthAttempts
        {
            get { return _authAttempts; }
        }

        /// <summary>
        /// Perform only one attempt to establish connection
        /// </summary>
        public int PerformOnlyOneAttempt
        {
            get { return _performOnlyOneAttempt; }
            set { _performOnlyOneAttempt = value; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Notify listeners that connection is established
        /// </summary>
        protected virtual void OnConnectionEstablished()
        {
            // Copying to a local keeps the null check valid if a handler unsubscribes
            // concurrently.
            EventHandler handler = ConnectionEstablished;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Attempt marshal calls

        /// <summary>
        /// Unsubscribe from listen alarm events and perform attempt to logout from device
        /// </summary>
        internal void Logout()
        {
            // Aborts a running login thread so it cannot race with the logout below.
            StopLogin();
            if (_isListenActive) UnSubscribeFromAlarm();
            try
            {
                LogoutAttempt();
                Status = DeviceStatuses.Disconnected;
            }
            catch (Exception)
            {
                // Logout failures are not rethrown. They only show up as the NotAvailable status.
                Status = DeviceStatuses.NotAvailable;
            }
        }

        /// <summary>
        /// Performing attempts to login to camera
        /// </summary>
        internal void StartLogin()
        {
            _loginAttemptThread = new Thread(() =>
                {
                    // Only one login runs at a time: a call that finds the flag already set
                    // returns at once. The flag is cleared in ConnectionIsEstablished or when
                    // StopLogin aborts this thread, so a login that never raises
                    // ConnectionEstablished blocks all later ones until stopped.
                    if (Interlocked.Exchange(ref _isAuthorizationInProgress, 1) == 1) return;
                    // Cancels any pending retry, so the timer cannot start a second login while
                    // this one runs.
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    Status = DeviceStatuses.Connecting;
                    // Removing before adding keeps exactly one subscription, however many attempts
                    // run.
                    ConnectionEstablished -= ConnectionIsEstablished;
                    ConnectionEstablished += ConnectionIsEstablished;
                    StartLoginAttempt();
                    // Counted only after StartLoginAttempt returns.
                    _authAttempts++;
                });
            _loginAttemptThread.Name = string.Format("StartLoginAttempt to {0}:{1}", CoupledDevice.IP,
                                                     CoupledDevice.Port);
            _loginAttemptThread.Start();
        }

        private void ConnectionIsEstablished(object sender, EventArgs eventArgs)
        {
            // Lets the next StartLogin proceed, whether or not this attempt succeeded.
            Interlocked.Exchange(ref _isAuthorizationInProgress, 0);

            if (!IsOnline)
            {
                Status = DeviceStatuses.NotAvailable;
                // A MaxReconnectionAttempts of -1 means retry without limit. With a limit of 3,
                // retries are scheduled while AuthAttempts is 0, 1 or 2. A nonzero
                // PerformOnlyOneAttempt suppresses every retry.
                if ((CoupledDevice.MaxReconnectionAttempts == -1 ||
                     AuthAttempts < CoupledDevice.MaxReconnectionAttempts) &&
                    Thread.VolatileRead(ref _performOnlyOneAttempt) == 0)
                    try
                    {
                        // One-shot timer, with AuthAttemptInternal taken as seconds: 5 gives a
                        // retry after 5000 ms.
                        _timer.Change(CoupledDevice.AuthAttemptInternal * 1000, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        // If the timer has been disposed, a fresh one with the same callback
                        // replaces it and is armed the same way.
                        _timer = new Timer(TimerConnectionCallback, null, Timeout.Infinite, Timeout.Infinite);
                        _timer.Change(CoupledDevice.AuthAttemptInternal * 1000, Timeout.Infinite);
                    }
            }
            else
            {
                // Success ends one-attempt mode and restarts the retry count from zero.
                Thread.VolatileWrite(ref _performOnlyOneAttempt, 0);
                _authAttempts = 0;
                Status = DeviceStatuses.Connected;
            }
        }

        private void TimerConnectionCallback(object state)
        {
            // Runs on a thread-pool thread. StartLogin moves the work onto its own named thread.
            StartLogin();
        }

        internal virtual void StopLogin()
        {
            if (_loginAttemptThread != null && _loginAttemptThread.IsAlive)
            {
                _loginAttemptThread.Abort();
                Interlocked.Exchange(ref _isAuthorizationInProgress, 0);
            }
        }

        internal void SubscribeToAlarm()
        {
            // Registered before the device call. If the call throws, the registration is undone
            // and the exception is swallowed.
            Imp.AlarmService.SubscribeDeviceConnection(this);
            try
            {
                SubscribeToAlarmAttempt();
            }
            catch
            {
                Imp.AlarmService.UnSubscribeDeviceConnection(this);
            }
            _isListenActive = true;
        }

        protected void UnSubscribeFromAlarm()
        {
            // Cleared first, so a repeated Logout skips unsubscribing even if the calls below
            // throw.
            _isListenActive = false;
            Imp.AlarmService.UnSubscribeDeviceConnection(this);
            UnSubscribeFromAlarmAttempt();
        }

        internal abstract object Login();

        /// <summary>
        /// Perform attempt to logout from device
        /// </summary>
        protected abstract void LogoutAttempt();

        /// <summary>
        /// Performing attempts to login to camera
        /// </summary>
        protected abstract void StartLoginAttempt();

        /// <summary>
        /// Get last error occurred while performing login attempt
        /// </summary>
        /// <returns>Human readable error message</returns>
        protected abstract string GetLoginErrorMessage();

        /// <summary>
        /// Subscribe to alarm
        /// </summary>
        protected abstract void SubscribeToAlarmAttempt();
        
        /// <summary>
        /// UnSubscribe from alarm
        /// </summary>
        protected abstract void UnSubscribeFromAlarmAttempt();

        #endregion
    }
}
