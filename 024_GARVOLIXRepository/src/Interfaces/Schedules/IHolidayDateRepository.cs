/*
 * Repository for holiday dates, with listing and bulk removal, both keyed by a schedule Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Schedules
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Schedule;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IHolidayDateRepository : IRepository<MarshalHolidayDate>
    {
        List<MarshalHolidayDate> GetHolidayDates(Guid schedule);
        
        void RemoveAll(Guid schedule);
    }
}
