/*
 * Counts down from 120 seconds on a one-second repeating timer and rewrites a bindable Message
 * each tick. It raises OnClose with a restart flag when the countdown ends or a command fires
 * while the configuration server is inactive, and without it once that server reports active. The
 * timer's Elapsed handler, CloseInternal and the commands all share _isClosing and the counter.
 * StopTimer unhooks the handler before stopping, so after a close no further tick reaches it.
 * Timer ticks arrive on a thread-pool thread, not the UI thread.
 */
using DevExpress.Xpf.Mvvm;
using System;
using System.Timers;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
namespace GARVOLIX.ViewModels.Restart
{
    public class RestartWindowVm : ViewModelBase, IRestartWindowVm
    {        
        private bool _isClosing;
        private string _message;
        private DelegateCommand _restartCommand;
        /// <summary>
        /// Countdown in seconds; the constructor shows this starting value before the first tick.
        /// </summary>
        private int _secondBeforeRestart = 120;
        private readonly Timer _timerShowSeconds = new Timer(1000);
        public event EventHandler<RestartWindowCloseEventArgs> OnClose;

        public RestartWindowVm()
        {
            SetMessage(_secondBeforeRestart);
            _timerShowSeconds.AutoReset = true;
            _timerShowSeconds.Elapsed += _timerShowSeconds_Elapsed;
            InitializationTimer();
        }
        #region Private
        /// <summary>
        /// Each tick shows the current count, then decrements it. At zero or below it tries the
        /// restart. Unless that closed the window, it closes without restart once the server is active.
        /// </summary>
        private void _timerShowSeconds_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Post-decrement shows the old value, then lowers it. The first tick shows 120 and
            // leaves 119. The 120th tick shows 1 and leaves 0, which triggers the restart attempt.
            SetMessage(_secondBeforeRestart--);
            if (_secondBeforeRestart <= 0)
            {
                RestartInternal(); 
            }
            if (!_isClosing)
            {
                var serverMetadata = ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
                if (serverMetadata.IsActive)
                {
                    StopTimer();
                    RaiseOnClose();
                }
            }
        }
        private void RestartInternal()
        {
            CloseInternal();
        }
        private void CloseInternal()
        {
            if (_isClosing)
            {
                return;
            }

            // Set before the server check, so a tick or command arriving while this runs returns
            // early instead of raising a second close.
            _isClosing = true;
            var serverMetadata = ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
            if (!serverMetadata.IsActive)
            {
                StopTimer();
                RaiseOnClose(true);
            }
            else
            {
                // Cleared when the server is active, so the countdown and commands can try again.
                // The tick handler then closes without restart.
                _isClosing = false;
            }
        }
        private void StopTimer()
        {
            // Unhooking first means ticks raised after this point no longer reach the handler,
            // even if one is already in flight.
            _timerShowSeconds.Elapsed -= _timerShowSeconds_Elapsed;
            _timerShowSeconds.Stop();
        }
        private void RaiseOnClose(bool isRestart = false)
        {
            // With no subscribers, nothing is raised and the timer stays stopped.
            if (OnClose != null)
                OnClose(this, new RestartWindowCloseEventArgs(isRestart));
        }
        private void SetMessage(int second)
        {
            // The resource string is a format pattern; the seconds value fills its placeholder.
            Message = string.Format(Resources.RestartWindowVm_Message, second);
        }
        #endregion
        #region Properties
        public string Message
        {
            get { return _message; }
            private set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
        public DelegateCommand CloseCommand
        {
            get { return _restartCommand ?? (_restartCommand = new DelegateCommand(CloseInternal)); }
        }
        public DelegateCommand RestartCommand
        {
            get { return _restartCommand ?? (_restartCommand = new DelegateCommand(RestartInternal)); }
        }

        #endregion

        /// <summary>
        /// Stop then Start restarts the one-second interval only; the countdown value is left as it
        /// is.
        /// </summary>
        public void InitializationTimer()
        {
            _timerShowSeconds.Stop();
            _timerShowSeconds.Start();
        }
    }
}
