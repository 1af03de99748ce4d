/*
 * Serves archive events for a channel. Queries go to the archive controller, and each returned
 * event is then completed in place by FillData. FillData attaches the channel, looked up by the
 * event's channel Guid, and attaches the event's record files when the event carries none. Counts,
 * day lists and existence checks come back from the controller without that completion. Removing a
 * channel's events goes through the event repository instead: each event and its record files are
 * marked deleted, then deleted.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

#endregion

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents
{
    internal class ArchiveEventImp : IArchiveEventImp, IArchiveEventFacade
    {
        #region Fields

        /// <summary>
        /// Both dependencies are resolved from the service container once, when the instance is
        /// built, and every call shares them.
        /// </summary>
        private readonly IArchiveController _archiveController = IoCServiceServer.Instance.Get<IArchiveController>();
        private readonly IArchiveEventRepository _archiveEventRepository = IoCServiceServer.Instance.Get<IArchiveEventRepository>();

        #endregion
        #region Methods

        #region IArchiveEventImp Members

        /// <summary>
        /// Returns the controller's own list after FillData has filled each element in place, so
        /// callers get the channel and record files without a second query.
        /// </summary>
        public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
        {
            var events = _archiveController.GetArchiveEvents(channelId, fromDt, toDt, recordEventType);
            foreach (var archiveEvent in events)
            {
                FillData(archiveEvent);
            }
            return events;
        }

        /// <summary>
        /// This method takes the gap before the optional event type, but the controller expects the
        /// event type first, so the call below swaps them.
        /// </summary>
        public IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGapBetweenRecords, MarshalRecordEventType? recordEventType = null)
        {
            var events = _archiveController.GetArchiveEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGapBetweenRecords);
            foreach (var archiveEvent in events)
            {
                FillData(archiveEvent);
            }
            return events;
        }

        public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime date)
        {
            var events = _archiveController.GetArchiveEvents(channelId, date);
            foreach (var archiveEvent in events)
            {
                FillData(archiveEvent);
            }
            return events;
        }

        /// <summary>
        /// Pass-through: the returned dates get no extra data here.
        /// </summary>
        public List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt)
        {
            return _archiveController.GetEventsByDay(channels, fromDt, toDt);
        }

        public bool HasEvents(Guid channelId, DateTime fromDt, DateTime toDt)
        {
            return _archiveController.HasEvents(channelId, fromDt, toDt);
        }

        /// <summary>
        /// Delegates to the event repository, not the controller.
        /// </summary>
        public void EventRemovedByRing()
        {
            _archiveEventRepository.EventRemovedByRing();            
        }
        #endregion

        #region IArchiveEventFacade Members

        /// <summary>
        /// A missing event comes back as null without calling FillData, which reads the event's
        /// properties.
        /// </summary>
        public MarshalArchiveEvent GetByExtGuid(Guid extGuid)
        {
            var mEntity = _archiveController.GetArchiveEventByExtGuid(extGuid);
            if (mEntity != null)
            {
                FillData(mEntity);
            }
            return mEntity;
        }

        #endregion

        /// <summary>
        /// The event is marked deleted first, then each of its record files is marked deleted and
        /// deleted, and only then is the event deleted. The record file repository is resolved on
        /// every call rather than held as a field.
        /// </summary>
        public void RemoveForChannel(Guid channel)
        {
            var recordFileRepository = IoCServiceServer.Instance.Get<IRecordFileRepository>();
            var archiveEventsForDeleting = _archiveEventRepository.GetByChannel(channel);
            foreach (var ev in archiveEventsForDeleting)
            {
                ev.SetDeleted();
                foreach (var recordFile in ev.RecordFiles)
                {
                    recordFile.SetDeleted();
                    recordFileRepository.Delete(recordFile);
                }
                _archiveEventRepository.Delete(ev);
            }
        }

        /// <summary>
        /// An empty record file list is treated like null, so an event with zero files triggers a
        /// lookup by its Guid. A channel that is already set is kept as it is.
        /// </summary>
        protected void FillData(MarshalArchiveEvent mEntity, bool isLoadChild = true)
        {
            if (mEntity.Channel == null)
            {
                mEntity.Channel = IoCServiceServer.Instance.Get<IChannelFacade>().GetByGuid(mEntity.ChannelGuid);
            }
            if (mEntity.RecordFiles == null || mEntity.RecordFiles.Count == 0)
            {
                mEntity.RecordFiles = IoCServiceServer.Instance.Get<IRecordFileRepository>().GetByEventGuid(mEntity.Guid);
            }
        }

        /// <summary>
        /// The controller groups the record files using minGap, and each resulting event is
        /// completed like the other list queries.
        /// </summary>
        public IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
        {
            var events = _archiveController.GetGroupedRecordFilesFromInterval(channelGuid, fromDt, toDt, minGap);
            foreach (var archiveEvent in events)
            {
                FillData(archiveEvent);
            }
            return events;
        }

        public int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
        {
           return _archiveController.CountEvents(channelGuid, fromDt, toDt, recordEventType);
        }

        public int CountRecordFilesGroupNumber(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
        {
            return _archiveController.CountRecordFilesGroupNumber(channelGuid, fromDt, toDt, minGap);
        }

        /// <summary>
        /// Unlike GetArchiveEventsIntersection, this method already takes the event type before the
        /// gap, matching the controller's order.
        /// </summary>
        public int CountEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
        {
            return _archiveController.CountEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGap);
        }


        #endregion
    }
}
