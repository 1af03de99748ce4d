/*
 * Keeps the alarm window hidden for new events: Start, Stop and ReceiveEvent each raise
 * OnActionEvent with a null state through RaiseOnActionEvent. Start saves the properties in a
 * protected field that Stop and subclasses reuse.
 */
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public class OnNewEventsNotShowStrategy : IOnNewEventsStrategy
    {
        #region IOnNewEventsStrategy Members

        protected clWindowProperties _windowProperties;

        /// <summary>
        /// Declared for the interface but never raised in this class.
        /// </summary>
        public event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        public virtual void Start(clWindowProperties windowProperties)
        {
            _windowProperties = windowProperties;
            NotShowAction(windowProperties);
        }

        public virtual void Stop()
        {
            // Uses the properties saved by Start; before any Start, this is null.
            NotShowAction(_windowProperties);
        }

        public virtual void ReceiveEvent(clWindowProperties windowProperties)
        {
            // Uses the incoming properties without replacing the stored ones.
            NotShowAction(windowProperties);
        }

        #endregion

        #region IAlarmWindowStrategy Members

        public event AlarmWindowActionEventHandler OnActionEvent;

        #endregion

        #region Private Methods
        private void NotShowAction(clWindowProperties windowProperties)
        {
            RaiseOnActionEvent(null, windowProperties);
        }

        /// <summary>
        /// setToStrategy stays null in every call made by this class.
        /// </summary>
        protected void RaiseOnActionEvent(AlarmWindowState? state, clWindowProperties windowProperties, string setToStrategy = null)
        {
            if (OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(state, windowProperties, setToStrategy));
        }
        #endregion
    }
}
