/*
 * Extends the generic repository for archive events with channel- and date-based queries,
 * existence checks and counts, per-day listing across several channels, cleanup of empty or
 * open-ended events, and write commands that run on a connection and transaction supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Archive
{
    public interface IArchiveEventRepository : Utils.IRepository<MarshalArchiveEvent>
    {
        IEnumerable<MarshalArchiveEvent> GetByChannelAndDate(Guid channelId, DateTime date, DateTime emptyStopDate);

        /// <summary>
        /// Here the event-type argument defaults to null so callers can omit it, whereas
        /// CountEvents requires it to be passed explicitly.
        /// </summary>
        IEnumerable<MarshalArchiveEvent> GetByChannelAndDateInterval(Guid channelId, DateTime fromDt, DateTime toDt, DateTime emptyStopDate, 
            MarshalRecordEventType? recordEventType = null);        

        bool HasEvents(Guid channelId, DateTime fromDt, DateTime toDt);

        MarshalArchiveEvent GetByExtGuid(Guid extGuid);

        void EventRemovedByRing();

        void Delete(IEnumerable<MarshalArchiveEvent> events);

        List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt);
        IEnumerable<MarshalArchiveEvent> GetByChannelAndDateInterval(Guid channelId, List<MarshalPackFragment> fragments);
        /// <summary>
        /// The null-stop-time and equal-start-stop queries each come in two overloads: one bounded
        /// by a date limit, one scoped to a single channel GUID.
        /// </summary>
        IEnumerable<MarshalArchiveEvent> GetEntitiesWithNullStopTime(DateTime dateLimit);
        List<MarshalArchiveEvent> GetByChannel(Guid channel);
        /// <summary>
        /// These two command methods take the connection and transaction from the caller, so the
        /// caller decides which writes share one transaction and when it commits.
        /// </summary>
        void CreateOrUpdateCommand(MarshalArchiveEvent mArchiveEvent, IDbConnection connection, IDbTransaction transaction);
        void DeleteCommand(MarshalArchiveEvent mArchiveEvent, IDbConnection connection, IDbTransaction transaction);

        int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt,
            MarshalRecordEventType? recordEventType);

        void RemoveEmptyEvents();

        IEnumerable<MarshalArchiveEvent> GetAllWhereStartStopEquals(DateTime dateLimit);
        IEnumerable<MarshalArchiveEvent> GetEntitiesWithNullStopTime(Guid channelGuid);
        IEnumerable<MarshalArchiveEvent> GetAllWhereStartStopEquals(Guid channelGuid);
    }
}
