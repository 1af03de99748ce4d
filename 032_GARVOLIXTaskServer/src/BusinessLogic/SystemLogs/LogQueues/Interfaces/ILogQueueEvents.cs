using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces
{
    /// <summary>
    /// Очередь событий журнала
    /// </summary>
    public interface ILogQueueEvents
    {
        /// <summary>
        /// Добавить строку журнала в очередь
        /// </summary>
        /// <param name="logEvent">строка журнала</param>
        void Equeue(ILogEvent logEvent);

        /// <summary>
        /// Выгрузка из очереди строки журнала
        /// </summary>
        /// <returns>строка журнала</returns>
        ILogEvent Dequeue();

        /// <summary>
        /// Получить всю очередь
        /// </summary>
        /// <returns>очередь записей журнала в порядке старшинства (последние записи в конце коллекции)</returns>
        List<ILogEvent> GetAll();

        /// <summary>
        /// Количество значений в буфере
        /// </summary>
        /// <returns></returns>
        int Count();
    }
}
