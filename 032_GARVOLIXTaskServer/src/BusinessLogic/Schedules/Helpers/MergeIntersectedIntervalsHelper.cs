/*
 * Replaces a daily schedule's interval list with one where intersecting intervals are combined. It
 * sorts a copy of the intervals by start time and walks adjacent pairs, growing a running interval
 * while the next one intersects it and emitting the running interval when the next one does not.
 * Each merge marks both inputs as deleted and creates a new interval that spans from the smaller
 * start to the larger stop. The intersection test itself comes from AlgorithmHelper.
 */
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules.Helpers
{
    public class MergeIntersectedIntervalsHelper
    {
        private readonly MarshalDailySchedule _dailySchedule;

        public MergeIntersectedIntervalsHelper(MarshalDailySchedule dailySchedule)
        {
            _dailySchedule = dailySchedule;
        }

        public void Execute()
        {
            //если нет интервалов - дальше
            if (!_dailySchedule.Intervals.Any())
            {
                // With no intervals the schedule's list is left as it is.
                return;
            }

            //копируем интервалы отсортированные по времени старта
            var intervals = _dailySchedule.Intervals.OrderBy(t => t.StartTime.Ticks).ToList();

            //если интервал всего один - на этом можно закончить
            if (intervals.Count == 1)
            {
                // A single interval also leaves the original collection in place, not replaced by
                // a new one.
                return;
            }

            //находим все пересечения
            var resultIntervals = new ObservableCollection<MarshalScheduleInterval>();
            // The running interval starts as the earliest interval and is reset to null after each
            // time it is emitted.
            MarshalScheduleInterval mergedInterval = intervals[0];
            for (int i = 0; i < intervals.Count - 1; i++)
            {
                if (mergedInterval == null)
                {
                    // After an emit, the next run starts at the current interval.
                    mergedInterval = intervals[i];
                }

                //если интервал пересекается с текущим - то добавляем в merge интервал
                if (!AlgorithmHelper.IsIntersection(mergedInterval.StartTime.Ticks, mergedInterval.StopTime.Ticks, intervals[i + 1].StartTime.Ticks, 
                    intervals[i + 1].StopTime.Ticks))
                {
                    //помечаем новый интервал на добавление. Также обнуляем
                    resultIntervals.Add(mergedInterval);
                    mergedInterval = null;

                    // On the last pair, a non-intersecting final interval is added here, because
                    // mergedInterval is now null and the check after the loop adds nothing. With
                    // [1-2],[3-4] the result is both intervals unchanged.
                    if (i == intervals.Count - 2)
                    {
                        resultIntervals.Add(intervals[i + 1]);
                    }

                    continue;
                }

                // Trace for [1-3],[2-5],[6-7]: at i=0 a new 1-5 is created and both inputs are
                // marked deleted. At i=1, 1-5 and 6-7 do not intersect, so 1-5 is emitted and then
                // 6-7 is added as the last interval.
                mergedInterval = MergeIntervals(_dailySchedule.Guid, mergedInterval, intervals[i + 1]);


            }

            // Still non-null when the last pair was merged, so the combined interval is added
            // here.
            if (mergedInterval != null)
            {
                resultIntervals.Add(mergedInterval);
            }

            // The new collection holds only emitted intervals. Inputs marked deleted by merging
            // are not in it.
            _dailySchedule.Intervals = resultIntervals;
        }

        private MarshalScheduleInterval MergeIntervals(Guid dailyScheduleGuid, MarshalScheduleInterval interval1,
            MarshalScheduleInterval interval2)
        {
            // This also marks a previous merge result as deleted, so a chain of merges leaves only
            // the final new interval in use.
            interval1.SetDeleted();
            interval2.SetDeleted();

            var newStart = new TimeSpan(Math.Min(interval1.StartTime.Ticks, interval2.StartTime.Ticks));
            var newStop = new TimeSpan(Math.Max(interval1.StopTime.Ticks, interval2.StopTime.Ticks));

            var newInterval = new MarshalScheduleInterval();
            newInterval.IsCreated = true;
            newInterval.Guid = Guid.NewGuid();
            newInterval.DailyScheduleGuid = dailyScheduleGuid;
            newInterval.StartTime = newStart;
            newInterval.StopTime = newStop;

            return newInterval;
        }
    }
}
