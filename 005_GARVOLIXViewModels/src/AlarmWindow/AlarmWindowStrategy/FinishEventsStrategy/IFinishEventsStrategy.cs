namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.FinishEventsStrategy
{
    /// <summary>
    /// Strategy for what the alarm window does once every event has been processed.
    /// </summary>
    public interface IFinishEventsStrategy : IAlarmWindowStrategy
    {
    }
}
