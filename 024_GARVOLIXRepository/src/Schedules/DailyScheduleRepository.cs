/*
 * Reads and deletes the daily schedules of one schedule and maps them between DAILY_SCHEDULE rows
 * and MarshalDailySchedule objects. GetDailySchedules checks the shared _repositoryCache first and
 * only queries the database on a miss. Each row is mapped through the row-to-marshal Update
 * overload, and the list is then cached. RemoveAll evicts cache entries and deletes the rows. The
 * overrides give RepositoryBase a new marshal instance, a row's ID and GUID, and both mapping
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Repository.Interfaces.Schedules;

namespace GARVOLIX.Repository.Schedules
{
    /// <summary>
    /// Репозиторий суточных расписаний
    /// </summary>
    public class DailyScheduleRepository : RepositoryBase<DAILY_SCHEDULE, MarshalDailySchedule>, IDailyScheduleRepository
    {
        /// <summary>
        /// Получить суточные расписания
        /// </summary>
        /// <param name="scheduleId"></param>
        /// <returns></returns>
        public List<MarshalDailySchedule> GetDailySchedules(Guid scheduleId)
        {
            // The key ends with the schedule Guid in its default lowercase hyphenated form, so
            // each schedule gets its own cached list, and a hit returns it without opening a
            // context.
            var key = "DailyScheduleRepository_GetDailySchedules_" + scheduleId;

            List<MarshalDailySchedule> result;
            if(_repositoryCache.GetList(key, out result))
                return result;

            using (var context = GarvolixVmsManager.Get)
            {
                // приводим значение для where к строке, т.к. EF не сравнивает Guid
                var sScheduleId = scheduleId.ToString();
                result = new List<MarshalDailySchedule>();
                // Guid.ToString() yields lowercase, so lowering the stored GUID text lets rows
                // match however that text is cased. Rows without a SCHEDULE are skipped, and the
                // list comes back ordered by DAY_TYPE_ID.
                var tempList = context.DAILY_SCHEDULE.Where(ds => ds.SCHEDULE != null && ds.SCHEDULE.GUID.ToLower() == sScheduleId).OrderBy(ds => ds.DAY_TYPE_ID).ToList();
                foreach (var dailySchedule in tempList)
                {
                    var mEntity = CreateMarshalEntity();
                    Update(mEntity, dailySchedule, context);

                    result.Add(mEntity);
                }
                // The list is stored even when it is empty.
                _repositoryCache.Put(key, result, false);
                return result;
            }
        }

        /// <summary>
        /// Удалить все суточные расписания для расписания указанного id
        /// </summary>
        /// <param name="scheduleId">расписание</param>
        public void RemoveAll(Guid scheduleId)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // приводим значение для where к строке, т.к. EF не сравнивает Guid
                var sScheduleId = scheduleId.ToString();
                // The rows are loaded into memory first so that each one's GUID can be evicted
                // from the cache before RemoveRange and SaveChanges delete them.
                var items = context.DAILY_SCHEDULE.Where(ds => ds.SCHEDULE != null && ds.SCHEDULE.GUID == sScheduleId).ToList();
                foreach (var dailySchedule in items)
                {
                    _repositoryCache.Remove(dailySchedule.GUID);
                }
                context.DAILY_SCHEDULE.RemoveRange(items);
                context.SaveChanges();
                _repositoryCache.Remove(sScheduleId);
            }
        }

        #region Overrides

        protected override MarshalDailySchedule CreateMarshalEntity()
        {
            return new MarshalDailySchedule();
        }

        protected override int GetId(DAILY_SCHEDULE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override void BeforeRemove(DAILY_SCHEDULE dbEntity)
        {
            // Empties the row's SCHEDULE_INTERVAL collection, so the row holds no interval links
            // when it is removed.
            dbEntity.SCHEDULE_INTERVAL.Clear();
        }

        protected override string GetGuid(DAILY_SCHEDULE dbEntity)
        {
            return dbEntity.GUID;
        }
        #endregion

        protected override void Update(MarshalDailySchedule mEntity, DAILY_SCHEDULE dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID text is not a valid Guid.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ScheduleGuid = GetDbGuid<SCHEDULE>(dbEntity.SCHEDULE_ID, schedule => schedule.GUID);
            mEntity.DayType = dbEntity.DAY_TYPE_ID;
        }

        protected override void Update(DAILY_SCHEDULE dbEntity, MarshalDailySchedule mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The base helper resolves the numeric ID from the marshal Guid, and it resolves the
            // schedule foreign key by matching ScheduleGuid against the SCHEDULE GUID column.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.SCHEDULE_ID = GetDbId<SCHEDULE>(mEntity.ScheduleGuid, schedule => schedule.ID, "GUID");
            dbEntity.DAY_TYPE_ID = mEntity.DayType;
        }
    }
}
