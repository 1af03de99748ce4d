/*
 * Keeps the alarm window minimized whenever this new-events strategy is active. Start, Stop and
 * ReceiveEvent each go through MinimizedAction, which raises OnActionEvent with the Minimized
 * state and a set of window properties. Start and ReceiveEvent use the properties passed to them,
 * while Stop reuses the ones saved by Start.
 */
#region

using GARVOLIX.Client.SystemMaintenance;

#endregion

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public class OnNewEventsNotShowSrategy : IOnNewEventsStrategy
    {
        /// <summary>
        /// Saved by Start so that Stop, which takes no arguments, can raise its event with the same
        /// properties; it stays null if Stop runs before Start.
        /// </summary>
        private clWindowProperties _windowProperties;

        #region IOnNewEventsStrategy Members

        public void Start(clWindowProperties windowProperties)
        {
            _windowProperties = windowProperties;
            MinimizedAction(windowProperties);
        }

        public void Stop()
        {
            MinimizedAction(_windowProperties);
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
            MinimizedAction(windowProperties);
        }

        public event AlarmWindowActionEventHandler OnActionEvent;
        public event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        #endregion

        /// <summary>
        ///     Действие при сворачивании
        /// </summary>
        /// <param name="windowProperties">настройки</param>
        private void MinimizedAction(clWindowProperties windowProperties)
        {
            //Вызываем событие 
            if (OnActionEvent != null)
            {
                // Nothing is raised when no handler is attached.
                OnActionEvent(this, new AlarmWindowActionEventArgs(AlarmWindowState.Minimized, windowProperties));
            }
        }
    }
}
