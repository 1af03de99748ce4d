/*
 * Declares the WCF service contract through which callers create, fetch, list and save schedules,
 * look them up by channel or by server, get a new name, and check whether a schedule is referenced
 * by rules or by channels.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Schedule;

    [ServiceContract]
    public interface IScheduleFacade
    {
        [OperationContract]
        MarshalSchedule Create();

        [OperationContract]
        MarshalSchedule GetByGuid(Guid guid);

        /// <summary>
        /// Save returns a Guid, the same kind of value GetByGuid takes to read the schedule back.
        /// </summary>
        [OperationContract]
        Guid Save(MarshalSchedule schedule);

        [OperationContract]
        List<MarshalSchedule> GetAll();

        [OperationContract]
        MarshalSchedule GetScheduleByChannelGuid(Guid channelGuid);

        [OperationContract]
        Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid);

        [OperationContract]
        bool IsScheduleUsedInRules(Guid scheduleGuid);

        [OperationContract]
        bool HasChannelsIdsForScheduleId(Guid scheduleGuid);

        [OperationContract]
        string GetNewName();
    }
}
