/*
 * Schedule repository with a server-wide map of schedules, channel and name checks, a name-prefix
 * query and a lookup by channel Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Schedules
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IScheduleRepository : IRepository<MarshalSchedule>
    {
        /// <summary>
        /// Returns a dictionary keyed by Guid with schedules as values, for one server Guid.
        /// </summary>
        Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid);

        bool HasChannelsIdsForScheduleGuid(Guid scheduleGuid);
        List<MarshalSchedule> GetScheduleStartWithName(string name);
        bool HasScheduleWithName(string name);
        MarshalSchedule GetScheduleByChannelGuid(Guid channelGuid);
    }
}
