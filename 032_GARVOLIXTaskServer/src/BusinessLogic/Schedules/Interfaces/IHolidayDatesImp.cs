/*
 * Reads, saves and bulk-removes the holiday dates of one schedule Guid; Save returns the record's
 * Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces
{
    internal interface IHolidayDatesImp
    {
        List<MarshalHolidayDate> GetHolidayDates(Guid schedule);

        Guid Save(MarshalHolidayDate holidayDate);

        void RemoveAll(Guid schedule);
    }
}
