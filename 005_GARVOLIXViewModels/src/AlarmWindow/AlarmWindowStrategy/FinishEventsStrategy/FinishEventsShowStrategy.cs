/*
 * Finishing strategy with no delayed change: Start raises OnActionEvent at once, and Stop and
 * ReceiveEvent do nothing.
 */
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy
{
    public class FinishEventsShowStrategy : IFinishEventsStrategy
    {
        public void Start(clWindowProperties windowProperties)
        {
            // The passed windowProperties is ignored, and the event always carries null
            // properties.
            if(OnActionEvent != null)
                OnActionEvent(this, new AlarmWindowActionEventArgs(windowProperties: null));
        }

        public void Stop()
        {
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
        }

        public event AlarmWindowActionEventHandler OnActionEvent;
    }
}
