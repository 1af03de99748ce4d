/*
 * Repository for schedule intervals, with listing and removal keyed by a daily schedule Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Schedules
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IScheduleIntervalRepository : IRepository<MarshalScheduleInterval>
    {
        List<MarshalScheduleInterval> GetDailySheduleIntervals(Guid dailyScheduleGuid);

        /// <summary>
        /// Also takes a list of interval Guids, unlike RemoveAll, which takes only the daily
        /// schedule Guid.
        /// </summary>
        void RemoveAllNotExists(Guid dailyScheduleGuid, List<Guid> existGuids);
        
        void RemoveAll(Guid dailyScheduleGuid);
    }
}
