/*
 * Repository for daily schedules, with listing and bulk removal, both keyed by a schedule Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Schedules
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IDailyScheduleRepository : IRepository<MarshalDailySchedule>
    {
        List<MarshalDailySchedule> GetDailySchedules(Guid schedule);

        void RemoveAll(Guid schedule);
    }
}
