/*
 * Alarm window strategy that also raises TimeBeforeAction with time-before-action arguments.
 */
namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.OnNewEventsStrategy
{
    public interface IOnNewEventsStrategy : IAlarmWindowStrategy
    {
        event AlarmWindowTimeBeforeActionEventHandler TimeBeforeAction; 
    }
}
