using GARVOLIX.Client.Alarm;
using System;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy
{
    /// <summary>
    /// Стратегия обработки входящих событий, определяет какие события будут отправлены для отображения, а какие проигнорованы
    /// </summary>
    public interface IProcessingEventStrategy
    {
        /// <summary>
        /// isActive tells whether the rule has started or ended at the given date; the strategy
        /// decides whether to pass it on.
        /// </summary>
        void ProcessAlarmEvent(clAlarmRule rule, DateTime date, bool isActive);
        /// <summary>
        /// Raised only for the events that the strategy lets through for display.
        /// </summary>
        event EventHandler<AlarmEventUpdatedEventArgs> AlarmEventUpdated;
    }
}
