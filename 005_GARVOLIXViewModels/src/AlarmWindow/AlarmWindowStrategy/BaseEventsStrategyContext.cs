using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    /// <summary>
    /// Holds one window strategy and runs it: Start, Stop and ReceiveEvent go to the strategy, and
    /// its actions are re-raised with the context as sender, so listeners need not know the strategy.
    /// </summary>
    public class BaseEventsStrategyContext : IAlarmWindowStrategy
    {
        public BaseEventsStrategyContext(IAlarmWindowStrategy strategy)
        {
            Strategy = strategy;
            strategy.OnActionEvent += strategy_OnActionEvent;
        }

        /// <summary>
        /// The strategy the context runs.
        /// </summary>
        public IAlarmWindowStrategy Strategy { get; private set; }

        public event AlarmWindowActionEventHandler OnActionEvent;

        public void Start(clWindowProperties windowProperties = null)
        {
            Strategy.Start(windowProperties);
        }

        public void Stop()
        {
            Strategy.Stop();
        }

        public void ReceiveEvent(clWindowProperties windowProperties)
        {
            Strategy.ReceiveEvent(windowProperties);
        }

        void strategy_OnActionEvent(object sender, AlarmWindowActionEventArgs e)
        {
            if (OnActionEvent != null)
            {
                OnActionEvent(this, e);
            }
        }
    }
}
