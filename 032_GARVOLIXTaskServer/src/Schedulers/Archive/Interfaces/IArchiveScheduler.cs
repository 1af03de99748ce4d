using System;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Interfaces
{
    /// <summary>
    /// Планировщик очереди для работы с базой архива
    /// </summary>
    public interface IArchiveScheduler : IDisposable
    {
        /// <summary>
        /// Sets up the archive queue for all channels.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Sets up the archive queue again for all channels.
        /// </summary>
        void Reinitialization();

        /// <summary>
        /// Планировщик добавляет Task в очередь
        /// </summary>
        /// <param name="channelGuid">The channel guid.</param>
        void Initialization(Guid channelGuid);

        /// <summary>
        /// Queues the next wait interval for the channel after the given date and returns it.
        /// </summary>
        DayInterval AddNextWaitInterval(Guid channelGuid, DateTime date);

        /// <summary>
        /// Same as AddNextWaitInterval but an existing wait interval for the channel is updated.
        /// </summary>
        DayInterval AddOrUpdateNextWaitInterval(Guid channelGuid, DateTime date);

        /// <summary>
        /// Removes the queued work of one channel.
        /// </summary>
        void RemoveJob(Guid channelGuid);

        /// <summary>
        /// Выстраивает интервалы от определенного времени до текущего
        /// </summary>
        /// <param name="date">Определенное время</param>
        /// <param name="channelGuid">Канал</param>
        /// <param name="isNextWait"> следующие интервалы, через время ожидания</param>
        /// <returns>Интервал</returns>
        DayInterval GetNextInterval(DateTime date, Guid channelGuid, bool isNextWait = false);
    }
}
