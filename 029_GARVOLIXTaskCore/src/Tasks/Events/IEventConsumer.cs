using GARVOLIX.MarshalObjects.Tasks.Events;

namespace GARVOLIX.Task.Core.Tasks.Events
{
    /// <summary>
    /// Интерфейс представляет собой потребителя
    /// события, событие <see cref="EventDataBase"/>
    /// </summary>
    public interface IEventConsumer
    {
        /// <summary>
        /// Обработать событие
        /// </summary>
        /// <param name="eventData"></param>
        void ConsumeEvent(EventDataBase eventData);
    }
}
