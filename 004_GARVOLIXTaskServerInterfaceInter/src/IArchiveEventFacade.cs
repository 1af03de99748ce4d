/*
 * WCF contract for querying a channel's archived events over a time range, either as lists or as
 * counts. Results can be filtered by record event type, and record files can be grouped by a
 * minimum gap.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    //Обвертка для переход ко внешнему интерфейсу IArchiveEventFacade
    //Интерфейс нужно использовать в основном приложении
    #region Interface - IArchiveEventFacade 

    [ServiceContract]
    public interface IArchiveEventFacade
    {
        /// <summary>
        /// The null default for recordEventType applies only to callers compiled against this
        /// interface; the parameter itself stays nullable.
        /// </summary>
        [OperationContract]
        IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null);
        
        [OperationContract]
        IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGapBetweenRecords, MarshalRecordEventType? recordEventType = null);

        /// <summary>
        /// The Name is needed because WCF rejects two operations with the same name in one
        /// contract. This overload takes a single date instead of a range.
        /// </summary>
        [OperationContract(Name = "GetArchiveEvents2")]
        IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime date);

        /// <summary>
        /// Takes several channels at once and returns DateTime values rather than events.
        /// </summary>
        [OperationContract]
        List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt);

        [OperationContract]
        bool HasEvents(Guid channelGuid, DateTime fromDt, DateTime toDt);

        [OperationContract]
        int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null);

        [OperationContract]
        int CountRecordFilesGroupNumber(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap);

        /// <summary>
        /// Here recordEventType cannot have a default, because the required minGap parameter
        /// follows it.
        /// </summary>
        [OperationContract]
        int CountEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap);

        [OperationContract]
        MarshalArchiveEvent GetByExtGuid(Guid extGuid);

        [OperationContract]
        IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap);
    }
    #endregion
}
