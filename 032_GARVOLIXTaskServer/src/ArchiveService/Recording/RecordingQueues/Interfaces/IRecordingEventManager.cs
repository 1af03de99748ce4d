/*
 * Declares a disposable manager over archive events and record files, with lookups by Guid, by
 * record event type or in full. It adds and removes queue entries, adds, stops and updates files
 * from recording params and event args, cleans up the queue per channel, and replaces events and
 * files in bulk from node-supplied lists.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces
{
    interface IRecordingEventManager : IDisposable
    {
        MarshalArchiveEvent Get(Guid guid);

        List<MarshalArchiveEvent> GetByType(MarshalRecordEventType eventType);
        
        List<MarshalArchiveEvent> GetAll();

        List<MarshalRecordEventType> GetAllTypes();
        
        void AddInQueue(MarshalArchiveEvent archiveEvent);
        
        void RemoveFromQueueSetStop(MarshalArchiveEvent archiveEvent);
        
        /// <summary>
        /// The bool isCreated selects between the add and stop paths named by the method.
        /// </summary>
        void AddOrStopFile(RecordingStartedParams recordParams, bool isCreated);

        void UpdateFile(RecordParamsChangedEventArgs recordParams);

        int Count();

        /// <summary>
        /// Takes a channel Guid and an event type together and returns a bool rather than the
        /// matching items.
        /// </summary>
        bool HasAny(Guid channel, MarshalRecordEventType type);

        MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);
        
        List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);

        void RemoveQueueEventsForChannel(Guid channelGuid);

        List<MarshalArchiveEvent> GetEvents();

        List<MarshalRecordFile> GetFiles();

        void UpdateEventsFromNodes(List<MarshalArchiveEvent> events, List<MarshalRecordFile> files);
    }
}
