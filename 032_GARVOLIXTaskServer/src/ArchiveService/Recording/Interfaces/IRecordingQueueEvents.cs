using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    /// <summary>
    /// Queue of archive events and record files waiting to be handled. Each of the two kinds has
    /// its own Add, Update and Complete calls, with overloads that differ only by parameter type.
    /// Equeue, Dequeue and Remove work on RecordingEvent items. Dequeue returns the pending events
    /// grouped by a string key, each group as a linked list of events. The two Get calls look up
    /// items that are still in the queue, by external event Guid or by archive event Guid. Nothing
    /// is said here about what they return when no match exists.
    /// </summary>
    internal interface IRecordingQueueEvents
    {
        /// <summary>
        ///     Добавление события в очередь
        /// </summary>
        /// <param name="archiveEvent">Заполненное событие для добавления</param>
        void EventAdd(MarshalArchiveEvent archiveEvent);

        /// <summary>
        ///     Обновление события в очереди
        /// </summary>
        /// <param name="archiveEvent">Обновленное событие для обновления в очереди</param>
        void EventUpdate(MarshalArchiveEvent archiveEvent);

        /// <summary>
        ///     Завершение события в очереди
        /// </summary>
        /// <param name="archiveEvent">Обновленный бизнес событие для обновления в очереди</param>
        void EventComplete(MarshalArchiveEvent archiveEvent);

        /// <summary>
        ///     Добавление файла в очереди
        /// </summary>
        /// <param name="recordFile">Заполненный файл для добавления в очереди</param>
        void EventAdd(MarshalRecordFile recordFile);

        /// <summary>
        ///     Обновление файла в очереди
        /// </summary>
        /// <param name="recordFile">Обновленный файл для обновления в очереди</param>
        void EventUpdate(MarshalRecordFile recordFile);

        /// <summary>
        ///     Завершить архивный файл
        /// </summary>
        /// <param name="recordFile">Завершенный файл</param>
        void EventComplete(MarshalRecordFile recordFile);

        /// <summary>
        ///     Добавление события в очереди
        /// </summary>
        /// <param name="recordingEvent">Заполненное событие</param>
        void Equeue(RecordingEvent recordingEvent);

        /// <summary>
        ///     Выборка событий по каналам из очереди
        /// </summary>
        /// <returns>Список событий разбитых по каналам</returns>
        List<KeyValuePair<string, LinkedList<RecordingEvent>>> Dequeue();

        /// <summary>
        ///     Удаление событий из очереди
        /// </summary>
        /// <param name="recordingEvent">Событие для удаления</param>
        void Remove(RecordingEvent recordingEvent);

        /// <summary>
        ///     Получить внешнее событие из очереди
        /// </summary>
        /// <param name="externalEventGuid">Гуид внешнего события</param>
        /// <returns>Внешнее событие из очереди</returns>
        MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);

        /// <summary>
        ///     Получить архивные файлы из очереди
        /// </summary>
        /// <param name="eventGuid">Гуид архивного события</param>
        /// <returns>Список архивных файлов из очереди</returns>
        List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);
    }
}
