/*
 * Closes the alarm window after a delay: the constructor hands ClosedAction and the delay value to
 * a TimerDelayedAction, Start arms it, and Stop and ReceiveEvent both halt it.
 */
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy
{
    public class FinishEventsClosedStrategy : IFinishEventsStrategy
    {
        readonly TimerDelayedAction _timerDelayedAction;

        public FinishEventsClosedStrategy(long second)
        {
            _timerDelayedAction = new TimerDelayedAction(ClosedAction, second);
        }

        /// <summary>
        /// Timer callback that reports AlarmWindowState.Close; if nothing is subscribed, the
        /// request is simply dropped.
        /// </summary>
        public void ClosedAction()
        {
            if (OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(AlarmWindowState.Close));
        }

        public void Start(clWindowProperties windowProperties)
        {
            // The window properties argument is ignored; only the timer is armed.
            _timerDelayedAction.Start();
        }

        public void Stop()
        {
            _timerDelayedAction.Stop();
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
            _timerDelayedAction.Stop();
        }

        public event AlarmWindowActionEventHandler OnActionEvent;
    }
}
