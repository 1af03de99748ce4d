/*
 * Declares a disposable queue holder for marshal objects, with generic enqueue and removal and
 * separate dequeues for archive events and record files wrapped in RecordingEvent. It also gives
 * read-only snapshots and lookups of queued items.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Holders;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces
{
    interface IRecordingQueueEventsHolder : IDisposable
    {
        /// <summary>
        /// state defaults to AddOrUpdate and countTrySave to 0, so a call with only the object
        /// enqueues an add-or-update with a zero count.
        /// </summary>
        void Equeue<T>(T mEvent, RecordingEventState state = RecordingEventState.AddOrUpdate, int countTrySave = 0) where T : MarshalObject;

        void RemoveFromQueue<T>(T mEvent) where T : MarshalObject;

        List<RecordingEvent<MarshalArchiveEvent>> DequeueEvents(bool isAll = true);
        
        List<RecordingEvent<MarshalRecordFile>> DequeueRecordFiles(bool isAll = true);

        List<MarshalArchiveEvent> GetEvents();
        
        List<MarshalRecordFile> GetFiles();

        MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);
        
        List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);

        void SetFirstSave<T>(RecordingEvent<T> recordingEvent, bool isFirstSave) where T : MarshalObject;
    }
}
