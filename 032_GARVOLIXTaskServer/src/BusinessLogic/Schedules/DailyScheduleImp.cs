/*
 * Manages daily schedules and their time intervals through the hook overrides of the shared
 * business-logic base. Before a save, intersecting intervals are merged in the entity itself.
 * After a save, each interval is saved through the interval logic, and stored intervals of that
 * daily schedule that are not among the saved ones are removed. Reads attach intervals to each
 * daily schedule. Removal always deletes the intervals before the daily schedule rows that own
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Schedules;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules
{
    class DailyScheduleImp : BusinessLogicBaseImp<MarshalDailySchedule, IDailyScheduleRepository, IValidator<MarshalDailySchedule>>, IDailyScheduleImp
    {
        private readonly IDailyScheduleRepository _dailyScheduleRepository = IoCServiceServer.Instance.Get<IDailyScheduleRepository>();
        private readonly IScheduleIntervalImp _scheduleIntervalImp = IoCServiceServer.Instance.Get<IScheduleIntervalImp>();

        public List<MarshalDailySchedule> GetDailySchedules(Guid schedule)
        {
            var dailySchedules = _dailyScheduleRepository.GetDailySchedules(schedule);
            foreach (var dailySchedule in dailySchedules)
            {
                // This makes one interval query per daily schedule, so the list comes back with
                // its intervals filled in.
                dailySchedule.Intervals = _scheduleIntervalImp.GetDailySheduleIntervals(dailySchedule.Guid);
            }
            return dailySchedules;
        }

        public void RemoveAll(Guid schedule)
        {
            // Loads through GetDailySchedules so each daily schedule's intervals can be removed
            // first. Then one repository call removes every daily schedule of the schedule.
            var dailySchedules = GetDailySchedules(schedule);
            foreach (var dailySchedule in dailySchedules)
            {
                _scheduleIntervalImp.RemoveAll(dailySchedule.Guid);
            }
            _dailyScheduleRepository.RemoveAll(schedule);
        }

        protected override void BeforeSave(MarshalDailySchedule mEntity)
        {
            // Merging runs before Create or Update, so the entity already holds the merged
            // interval list when AfterSave saves it.
            MergeIntersectedIntervals(mEntity);
        }

        protected override void AddEntityInternal(MarshalDailySchedule mEntity)
        {
            _dailyScheduleRepository.Create(mEntity);
            // Marks each interval as created and links it to this daily schedule's Guid, so
            // AfterSave stores the intervals as new children of the new row.
            foreach (var marshalScheduleInterval in mEntity.Intervals)
            {
                marshalScheduleInterval.SetCreated();
                marshalScheduleInterval.DailyScheduleGuid = mEntity.Guid;
            }
        }

        protected override void UpdateEntityInternal(MarshalDailySchedule mEntity)
        {
            _dailyScheduleRepository.Update(mEntity);
        }

        protected override void RemoveEntityInternal(MarshalDailySchedule mEntity)
        {
            // Intervals are removed before the daily schedule they belong to.
            _scheduleIntervalImp.RemoveAll(mEntity.Guid);
            _dailyScheduleRepository.Delete(mEntity);
        }

        protected override void AfterSave(MarshalDailySchedule mEntity)
        {
            // Skipped for a deleted entity and for an empty interval list, so saving with no
            // intervals leaves stored intervals untouched.
            if (!mEntity.IsDeleted && mEntity.Intervals.Count > 0)
            {
                // ToList forces every interval to be saved before RemoveAllNotExists compares the
                // stored intervals against the saved results.
                var savedIntervals = mEntity.Intervals.Select((interval) => _scheduleIntervalImp.Save(interval)).ToList();
                _scheduleIntervalImp.RemoveAllNotExists(mEntity.Guid, savedIntervals);
            }
        }

        /// <summary>
        /// Left empty because intervals are attached in GetDailySchedules, not here.
        /// </summary>
        protected override void FillData(MarshalDailySchedule mEntity, bool isLoadChild = true)
        {
        }

        private void MergeIntersectedIntervals(MarshalDailySchedule dailySchedule)
        {
            var helper = new MergeIntersectedIntervalsHelper(dailySchedule);
            helper.Execute();
        }
    }
}
