/*
 * Reads and deletes the holiday dates of one schedule and maps them between HOLIDAY_DATE rows and
 * MarshalHolidayDate objects. GetHolidayDates returns a list from the shared _repositoryCache when
 * one is stored under its key. Otherwise it queries the rows, maps each one and caches the result.
 * RemoveAll evicts cache entries, then deletes the rows and saves. The overrides supply
 * RepositoryBase with the marshal factory, the row identifiers and the two mapping directions.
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
    public class HolidayDateRepository : RepositoryBase<HOLIDAY_DATE, MarshalHolidayDate>, IHolidayDateRepository
    {
        public List<MarshalHolidayDate> GetHolidayDates(Guid schedulesId)
        {
            // Each schedule id gets its own cache key, for example the prefix followed by the
            // 36-character lowercase form of the Guid.
            var key = "HolidayDateRepository_GetHolidayDates_" + schedulesId;

            List<MarshalHolidayDate> result;
            if (_repositoryCache.GetList(key, out result))
                return result;

            using (var context = GarvolixVmsManager.Get)
            {
                // приводим значение для where к строке, т.к. EF не сравнивает Guid
                var sSchedulesId = schedulesId.ToString();
                result = new List<MarshalHolidayDate>();
                // The query is enumerated while the context is still open, and each row is mapped
                // as it arrives. The stored GUID text is compared as is with the lowercase string
                // form of schedulesId, and the rows are not ordered.
                foreach (var holidayDate in context.HOLIDAY_DATE.Where(hd => hd.SCHEDULE != null&&hd.SCHEDULE.GUID==sSchedulesId))
                {
                    var mEntity = CreateMarshalEntity();
                    Update(mEntity, holidayDate, context);

                    result.Add(mEntity);
                }
                _repositoryCache.Put(key, result, false);
                return result;
            }
        }

        /// <summary>
        /// Удалить все праздничные даты для расписания указанного id
        /// </summary>
        /// <param name="scheduleId">расписание</param>
        public void RemoveAll(Guid scheduleId)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // приводим значение для where к строке, т.к. EF не сравнивает Guid
                var sSchedulesId = scheduleId.ToString();
                // ToList materialises the rows so that their GUIDs can be evicted before
                // RemoveRange and SaveChanges delete them.
                var items = context.HOLIDAY_DATE.Where(hd => hd.SCHEDULE != null && hd.SCHEDULE.GUID == sSchedulesId).ToList();
                foreach (var holidayDate in items)
                {
                    _repositoryCache.Remove(holidayDate.GUID);
                }
                context.HOLIDAY_DATE.RemoveRange(items);
                context.SaveChanges();
                // Evicts the cache entry stored under the schedule id after the deletion is saved.
                _repositoryCache.Remove(scheduleId);
            }
        }

        protected override MarshalHolidayDate CreateMarshalEntity()
        {
            return new MarshalHolidayDate();
        }

        protected override int GetId(HOLIDAY_DATE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(HOLIDAY_DATE dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Holiday dates need no preparation before removal, so the body is empty.
        /// </summary>
        protected override void BeforeRemove(HOLIDAY_DATE dbEntity)
        {
            
        }

        protected override void Update(MarshalHolidayDate mEntity, HOLIDAY_DATE dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException on GUID text that is not a valid Guid. The
            // schedule Guid is looked up from the numeric SCHEDULE_ID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Date = dbEntity.DATETIME;
            mEntity.ScheduleGuid = GetDbGuid<SCHEDULE>(dbEntity.SCHEDULE_ID, schedule => schedule.GUID);
        }

        protected override void Update(HOLIDAY_DATE dbEntity, MarshalHolidayDate mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The base helpers turn the marshal Guid and ScheduleGuid into database IDs. For the
            // schedule, the lookup matches on its GUID column.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.SCHEDULE_ID = GetDbId<SCHEDULE>(mEntity.ScheduleGuid, schedule => schedule.ID, "GUID");
            dbEntity.DATETIME = mEntity.Date;
        }
    }
}
