using System;
using System.Threading;

namespace GARVOLIX.Utils.Timers
{
    /// <summary>
    /// Runs an action once after a delay given in seconds, or again and again at that interval when
    /// it is recurrent. Nothing runs until Start. The action runs on a thread-pool thread; a
    /// recurrent action is timed again only after the previous run has finished, so runs never
    /// overlap.
    /// </summary>
    public class TimerAction : IDisposable
    {
        private readonly object _sync = new object();
        private readonly Action _action;
        private readonly bool _recurrent;
        private TimeSpan _interval;
        private Timer _timer;
        private int _generation;
        private bool _isStarted;
        private bool _disposed;

        /// <param name="seconds">Delay before the action, and the interval between runs when recurrent.</param>
        /// <param name="action">The action to run.</param>
        /// <param name="recurrent">True to run the action at every interval until stopped.</param>
        public TimerAction(int seconds, Action action, bool recurrent = false)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            _interval = TimeSpan.FromSeconds(seconds);
            _action = action;
            _recurrent = recurrent;
        }

        /// <summary>
        /// True from Start until Stop, Dispose, or, for a one-shot timer, until the action runs.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                lock (_sync)
                    return _isStarted;
            }
        }

        /// <summary>
        /// Starts counting the interval from now. A timer already started starts counting anew.
        /// </summary>
        public void Start()
        {
            lock (_sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);

                StartInternal();
            }
        }

        /// <summary>
        /// Cancels the pending run. A run already in progress finishes.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _isStarted = false;
                _generation++;
                ReleaseTimer();
            }
        }

        /// <summary>
        /// Sets a new interval and starts counting it from now.
        /// </summary>
        public void Restart(TimeSpan interval)
        {
            lock (_sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);

                _interval = interval;
                StartInternal();
            }
        }

        /// <summary>
        /// Stops the timer for good. It may be called from inside the action.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                    return;

                _disposed = true;
                _isStarted = false;
                _generation++;
                ReleaseTimer();
            }
        }

        private void StartInternal()
        {
            _isStarted = true;
            _generation++;
            ReleaseTimer();
            _timer = new Timer(OnTimer, _generation, _interval, Timeout.InfiniteTimeSpan);
        }

        private void ReleaseTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        private void OnTimer(object state)
        {
            var generation = (int)state;
            lock (_sync)
            {
                // A tick from a start that has since been stopped or restarted is dropped.
                if (!_isStarted || generation != _generation)
                    return;

                if (!_recurrent)
                {
                    _isStarted = false;
                    ReleaseTimer();
                }
            }

            try
            {
                _action();
            }
            catch (Exception ex)
            {
                // The action runs on a pool thread, where an unhandled exception ends the process.
                Logger.Logger.Error(ex.Message);
                Logger.Logger.Error(ex.StackTrace);
            }

            if (!_recurrent)
                return;

            lock (_sync)
            {
                if (_isStarted && generation == _generation && _timer != null)
                    _timer.Change(_interval, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
