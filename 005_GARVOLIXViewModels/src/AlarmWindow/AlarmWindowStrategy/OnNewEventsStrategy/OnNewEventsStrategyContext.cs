/*
 * Wraps an on-new-events strategy and re-raises its TimeBeforeAction event with the context as
 * sender, so listeners subscribe to the context instead of the strategy.
 */
namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public class OnNewEventsStrategyContext : BaseEventsStrategyContext
    {
        public event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction;

        public OnNewEventsStrategyContext(IOnNewEventsStrategy strategy)
            : base(strategy)
        {
            strategy.TimeBeforeAction += strategy_TimeBeforeAction;
        }

        void strategy_TimeBeforeAction(object sender, AlarmWindowTimeBeforeActionEventArgs e)
        {
            // Forwarding is skipped when nobody is subscribed.
            if (TimeBeforeAction != null)
            {
                TimeBeforeAction(this, e);
            }
        }
    }
}
