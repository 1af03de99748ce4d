/*
 * Minimizes the alarm window after a delay: the constructor hands MinimizedAction and the delay
 * value to a TimerDelayedAction, Start arms it, and Stop and ReceiveEvent both halt it.
 */
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy
{
    public class FinishEventsMinimizedStrategy : IFinishEventsStrategy
    {
        readonly TimerDelayedAction _timerDelayedAction;

        public FinishEventsMinimizedStrategy(long second)
        {
            _timerDelayedAction = new TimerDelayedAction(MinimizedAction, second);
        }

        /// <summary>
        /// Timer callback that reports AlarmWindowState.Minimized; if nothing is subscribed, the
        /// request is simply dropped.
        /// </summary>
        public void MinimizedAction()
        {
            if (OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(AlarmWindowState.Minimized));
        }

        public void Start(clWindowProperties windowProperties)
        {
            _timerDelayedAction.Start();
        }

        public void Stop()
        {
            _timerDelayedAction.Stop();
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
            // An incoming event halts the timer in the same way Stop does.
            _timerDelayedAction.Stop();
        }

        public event AlarmWindowActionEventHandler OnActionEvent;
    }
}
