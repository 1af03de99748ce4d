/*
 * Runs an action on the UI thread once a delay in seconds has elapsed, and reports the remaining
 * time along the way. Start cancels any running countdown and begins a new task that polls every
 * 50 ms and raises TimeBeforeAction with the time left. Stop cancels the countdown. A cancelled
 * countdown reports zero and ends without running the action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    using Task = System.Threading.Tasks.Task;
    public class TimerDelayedAction
    {
        public Action Action { get; private set; }
        /// <summary>
        /// Seconds, as used with AddSeconds; it defaults to 10.
        /// </summary>
        public float Delay { get; private set; }
        private Task _taskAction;
        private CancellationTokenSource _tokenAction;
        public event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        public TimerDelayedAction(Action action, float delay = 10.0f)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            Action = action;
            Delay = delay;
        }

        private void CreateTimer(float delay)
        {
            _tokenAction = new CancellationTokenSource();
            // The task is created unstarted, and Start runs it after Stop has cancelled any
            // previous countdown.
            _taskAction = new Task(() => Execute(delay, _tokenAction.Token), _tokenAction.Token);
        }

        private void Execute(float delay, CancellationToken cancellationToken)
        {
            // The deadline is fixed once, so polling does not stretch it: with a delay of 10, the
            // action fires at the first check at least 10 s after start.
            var beforeCloseTime = DateTime.Now.AddSeconds(delay);
            while (true)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    if (TimeBeforeAction != null)
                    {
                        TimeBeforeAction(this, new AlarmWindowTimeBeforeActionEventArgs(TimeSpan.Zero));
                    }

                    return;
                }

                var delta = beforeCloseTime - DateTime.Now;
                if (delta <= TimeSpan.Zero)
                {
                    // Rechecked just before firing, so a cancellation seen at this point still
                    // stops the action from running.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        if (TimeBeforeAction != null)
                        {
                            TimeBeforeAction(this, new AlarmWindowTimeBeforeActionEventArgs(TimeSpan.Zero));
                        }

                        DispatcherHelper.CheckBeginInvokeOnUI(Action, false);
                    }

                    return;
                }

                // Each report uses the delta computed before the sleep, so it overstates the true
                // remaining time by up to about 50 ms.
                Thread.Sleep(50);
                if (TimeBeforeAction != null)
                {
                    TimeBeforeAction(this, new AlarmWindowTimeBeforeActionEventArgs(delta));
                }
            }
        }

        public void Start()
        {
            Stop();
            CreateTimer(Delay);
            _taskAction.Start();
        }

        public void Stop()
        {
            if (_tokenAction != null)
            {
                _tokenAction.Cancel();
                _tokenAction.Dispose();
                _tokenAction = null;
            }
        }
    }
}
