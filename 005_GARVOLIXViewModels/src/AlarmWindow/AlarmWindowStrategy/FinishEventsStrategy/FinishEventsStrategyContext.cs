/*
 * Binds a finish-events strategy to the shared base context and adds nothing more.
 */
namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy
{
    public class FinishEventsStrategyContext : BaseEventsStrategyContext
    {
        public FinishEventsStrategyContext(IFinishEventsStrategy strategy)
            : base(strategy)
        {
        }
    }
}
