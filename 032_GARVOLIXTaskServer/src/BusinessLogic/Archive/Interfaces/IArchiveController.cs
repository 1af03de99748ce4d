/*
 * Declares public read queries over a channel's archive events: by day, by date range with an
 * optional record event type, by intersection with a minimum gap, by external Guid, by pack
 * fragments, and as grouped record files. Matching count methods and a per-day date list across
 * several channels are also declared.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces
{
    public interface IArchiveController
    {
        IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime date);

        IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null);

        /// <summary>
        /// Unlike the range overload, the intersection query requires the nullable event type
        /// argument and takes an int minimum gap.
        /// </summary>
        IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGapBetweenRecords);

        Boolean HasEvents(Guid channelId, DateTime fromDt, DateTime toDt);

        MarshalArchiveEvent GetArchiveEventByExtGuid(Guid extGuid);

        List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt);

        /// <summary>
        /// This is the only query here that returns IEnumerable rather than IList.
        /// </summary>
        IEnumerable<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, List<MarshalPackFragment> fragments);
    
        IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap);

        int CountEvents(System.Guid channelGuid, System.DateTime fromDt, System.DateTime toDt, MarshalRecordEventType? recordEventType);
    
        int CountRecordFilesGroupNumber(System.Guid channelGuid, System.DateTime fromDt, System.DateTime toDt, int minGap);

        int CountEventsIntersection(System.Guid channelGuid, System.DateTime fromDt, System.DateTime toDt, MarshalRecordEventType? recordEventType, int minGap);
    }
}
