/*
 * Reads a daily schedule's intervals as an observable collection and saves one interval. It
 * removes a daily schedule's intervals either all at once or all except a given Guid list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces
{
    internal interface IScheduleIntervalImp
    {
        ObservableCollection<MarshalScheduleInterval> GetDailySheduleIntervals(Guid dailyScheduleGuid);

        Guid Save(MarshalScheduleInterval scheduleInterval);

        void RemoveAllNotExists(Guid dailyScheduleGuid, List<Guid> existGuids);

        void RemoveAll(Guid dailySchedule);
    }
}
