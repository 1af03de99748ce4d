/*
 * Reads, saves and bulk-removes the daily schedules that belong to one schedule Guid; Save returns
 * the saved record's Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces
{
    internal interface IDailyScheduleImp
    {
        List<MarshalDailySchedule> GetDailySchedules(Guid schedule);

        Guid Save(MarshalDailySchedule dailySchedule);

        void RemoveAll(Guid schedule);
    }
}
