/*
 * Declares a disposable queue strategy that starts asynchronous add-or-update for archive events
 * and record files, and asynchronous removal for record files only. It also exposes queued
 * lookups, snapshots and per-channel cleanup.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces
{
    interface IRecordingQueueEventsStrategy : IDisposable
    {
        void StartAddOrUpdateAsync(MarshalArchiveEvent archiveEvent);

        void StartAddOrUpdateAsync(MarshalRecordFile recordFile);

        void StartRemoveAsync(MarshalRecordFile recordFile);

        MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);

        List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);

        void RemoveQueueEventsForChannel(Guid channelGuid);

        List<MarshalArchiveEvent> GetEvents();

        List<MarshalRecordFile> GetFiles();
    }
}
