/*
 * Shows the alarm window for new events: Start raises OnActionEvent with only the window
 * properties set, ReceiveEvent also sets AlarmWindowState.Show, and Stop does nothing.
 */
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public class OnNewEventsShowStrategy : IOnNewEventsStrategy
    {
        #region IOnNewEventsStrategy Members

        /// <summary>
        /// Never raised here, since this strategy has no timer.
        /// </summary>
        public event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        public void Start(clWindowProperties windowProperties)
        {
            if(OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(windowProperties: windowProperties));
        }

        public void Stop()
        {
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
            // Each received event asks for Show again, using that event's properties.
            if (OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(AlarmWindowState.Show, windowProperties));
        }

        #endregion

        #region IAlarmWindowStrategy Members

        public event AlarmWindowActionEventHandler OnActionEvent;

        #endregion
    }
}
