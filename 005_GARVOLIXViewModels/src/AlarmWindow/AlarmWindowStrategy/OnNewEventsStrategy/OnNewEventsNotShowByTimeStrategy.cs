/*
 * Extends the not-show strategy with a timer. Start first runs the base not-show behaviour, which
 * stores the window properties, and then arms a TimerDelayedAction whose callback asks to switch
 * to the Show strategy. The timer's TimeBeforeAction notices are re-raised from this object.
 */
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public class OnNewEventsNotShowByTimeStrategy : OnNewEventsNotShowStrategy, IOnNewEventsStrategy
    {
        readonly TimerDelayedAction _timerDelayedAction;

        public OnNewEventsNotShowByTimeStrategy(long second) : base()
        {
            _timerDelayedAction = new TimerDelayedAction(ShowAction, second);
            _timerDelayedAction.TimeBeforeAction += new AlarmWindowTimeBeforeActionEventHandler(_timerDelayedAction_TimeBeforeAction);
        }

        void _timerDelayedAction_TimeBeforeAction(object sender, AlarmWindowTimeBeforeActionEventArgs e)
        {
            if (TimeBeforeAction != null)
                TimeBeforeAction(this, e);
        }

        public void ShowAction()
        {
            // Reads the properties stored by base.Start, so Start must run before the timer fires;
            // the state is null and the target strategy name comes from the Show enum value.
            RaiseOnActionEvent(null, _windowProperties, AlarmWindowStatusOnNewEvents.Show.ToString());
        }

        /// <summary>
        /// Hides the base event; because the class lists IOnNewEventsStrategy again, handlers added
        /// through that interface attach here.
        /// </summary>
        public new event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        public override void Start(clWindowProperties windowProperties)
        {
            base.Start(windowProperties);
            _timerDelayedAction.Start();
        }

        public override void Stop()
        {
            base.Stop();
            // base.Stop raises the not-show event with the stored properties before the timer is
            // halted.
            _timerDelayedAction.Stop();
        }
    }
}
