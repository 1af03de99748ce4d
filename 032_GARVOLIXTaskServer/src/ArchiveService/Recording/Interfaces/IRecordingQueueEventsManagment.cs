/*
 * Declares the disposable front end of the recording event queue. Archive events and record files
 * each go through Add, Update and Complete calls, each in Sync and Async form. Record files can
 * also be removed, queued items looked up by GUID, and a channel's queued events dropped.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    internal interface IRecordingQueueEventsManagment : IDisposable
    {
        /// <summary>
        /// Each Sync method here has an Async twin that takes the same single MarshalArchiveEvent
        /// argument.
        /// </summary>
        void StartAddSync(MarshalArchiveEvent archiveEvent);
        void StartAddAsync(MarshalArchiveEvent archiveEvent);
        
        void StartUpdateSync(MarshalArchiveEvent archiveEvent);
        void StartUpdateAsync(MarshalArchiveEvent archiveEvent);
        
        void StartCompleteSync(MarshalArchiveEvent archiveEvent);
        void StartCompleteAsync(MarshalArchiveEvent archiveEvent);

        /// <summary>
        /// The same three operations are overloaded for MarshalRecordFile, so the argument's static
        /// type selects which overload runs.
        /// </summary>
        void StartAddSync(MarshalRecordFile recordFile);
        void StartAddAsync(MarshalRecordFile recordFile);
        
        void StartUpdateSync(MarshalRecordFile recordFile);
        void StartUpdateAsync(MarshalRecordFile recordFile);
        
        void StartCompleteSync(MarshalRecordFile recordFile);
        void StartCompleteAsync(MarshalRecordFile recordFile);

        /// <summary>
        /// Remove exists only for record files; there is no Remove for archive events here.
        /// </summary>
        void StartRemoveSync(MarshalRecordFile recordFile);
        void StartRemoveAsync(MarshalRecordFile recordFile);

        /// <summary>
        /// Получить внешнее событие из очереди
        /// </summary>
        /// <param name="externalEventGuid">Гуид внешнего события</param>
        /// <returns>Внешнее событие из очереди</returns>
        MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);

        /// <summary>
        /// Получить архивные файлы из очереди
        /// </summary>
        /// <param name="eventGuid">Гуид архивного события</param>
        /// <returns>Список архивных файлов из очереди</returns>
        List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);

        /// <summary>
        /// Takes a channel GUID, unlike the two lookups above, which take an external event GUID
        /// and an archive event GUID.
        /// </summary>
        void RemoveQueueEventsForChannel(Guid channelGuid);
    }
}
