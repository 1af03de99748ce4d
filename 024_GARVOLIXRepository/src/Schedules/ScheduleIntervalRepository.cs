/*
 * Reads the intervals of one daily schedule, deletes them, and converts interval rows to marshal
 * objects and back. The read goes through a shared repository cache, and the deletes remove cache
 * entries by interval GUID and by daily schedule GUID once the rows are gone. Each public method
 * opens and disposes its own context. Start and stop times are stored as DateTime values on the
 * default date, and only the time of day is kept when read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Data;
using GARVOLIX.Repository.Interfaces.Schedules;

namespace GARVOLIX.Repository.Schedules
{
    public class ScheduleIntervalRepository : RepositoryBase<SCHEDULE_INTERVAL, MarshalScheduleInterval>, IScheduleIntervalRepository
    {
        public List<MarshalScheduleInterval> GetDailySheduleIntervals(Guid dailyScheduleGuid)
        {
            // Guid.ToString uses the lowercase hyphenated format, so for a given schedule the key
            // is the class name, the method name and that GUID text joined by underscores.
            var key = $"{nameof(ScheduleIntervalRepository)}_{nameof(GetDailySheduleIntervals)}_{dailyScheduleGuid}";
            // On a cache hit the database is not queried.
            if (_repositoryCache.GetList(key, out List<MarshalScheduleInterval> scheduleIntervals))
            {
                return scheduleIntervals;
            }

            scheduleIntervals = new List<MarshalScheduleInterval>();

            using (var context = GarvolixVmsManager.Get)
            {
                var sDailyScheduleId = dailyScheduleGuid.ToString();
                // Lowercasing the stored GUID lets it match the lowercase text from Guid.ToString
                // even when the row holds uppercase letters.
                var dbIntervals = context.SCHEDULE_INTERVAL
                    .Where(si => si.DAILY_SCHEDULE != null &&
                                 si.DAILY_SCHEDULE.GUID.ToLower() == sDailyScheduleId)
                    .ToList();

                foreach (var dbInterval in dbIntervals)
                {
                    var mInterval = CreateMarshalEntity();
                    Update(mInterval, dbInterval, context);
                    scheduleIntervals.Add(mInterval);
                }

                // The list is cached even when no intervals were found.
                _repositoryCache.Put(key, scheduleIntervals);
            }

            return scheduleIntervals;
        }

        public void RemoveAllNotExists(Guid dailyScheduleGuid, List<Guid> existGuids)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sDailyScheduleId = dailyScheduleGuid.ToString();
                // An empty existGuids list matches every interval of the schedule, so all of them
                // are deleted.
                var sIdExists = existGuids.Select((Guid guid) => guid.ToString()).ToList();
                var dbIntervals = context.SCHEDULE_INTERVAL
                    .Where(si => si.DAILY_SCHEDULE != null &&
                                 si.DAILY_SCHEDULE.GUID == sDailyScheduleId &&
                                 !sIdExists.Contains(si.GUID)).ToList();
                foreach (var interval in dbIntervals)
                {
                    context.SCHEDULE_INTERVAL.Remove(interval);
                    // Interval cache entries are keyed by the interval GUID string.
                    _repositoryCache.Remove(interval.GUID);
                }

                // All removals are committed together by this one save.
                context.SaveChanges();

                _repositoryCache.Remove(dailyScheduleGuid);
            }
        }

        public void RemoveAll(Guid dailyScheduleGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sDailyScheduleGuid = dailyScheduleGuid.ToString();
                var dbIntervals = context.SCHEDULE_INTERVAL
                    .Where(si => si.DAILY_SCHEDULE != null && si.DAILY_SCHEDULE.GUID == sDailyScheduleGuid);
                foreach (SCHEDULE_INTERVAL dbInterval in dbIntervals)
                {
                    // Cache entries are dropped for every matched interval before the rows are
                    // deleted.
                    _repositoryCache.Remove(dbInterval.GUID);
                }

                context.SCHEDULE_INTERVAL.RemoveRange(dbIntervals);
                context.SaveChanges();

                _repositoryCache.Remove(dailyScheduleGuid);
            }
        }

        protected override MarshalScheduleInterval CreateMarshalEntity()
        {
            return new MarshalScheduleInterval();
        }

        protected override int GetId(SCHEDULE_INTERVAL dbEntity)
        {
            return dbEntity.ID;
        }

        protected override void BeforeRemove(SCHEDULE_INTERVAL dbEntity)
        { }

        protected override string GetGuid(SCHEDULE_INTERVAL dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalScheduleInterval mEntity, SCHEDULE_INTERVAL dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID text is not a valid GUID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // The daily schedule GUID is looked up from the foreign key ID.
            mEntity.DailyScheduleGuid = GetDbGuid(dbEntity.DAILY_SCHEDULE_ID, (DAILY_SCHEDULE ds) => ds.GUID);
            mEntity.StartTime = dbEntity.START_TIME.TimeOfDay;
            mEntity.StopTime = dbEntity.STOP_TIME.TimeOfDay;
        }

        protected override void Update(SCHEDULE_INTERVAL dbEntity, MarshalScheduleInterval mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The database ID is resolved from the GUID, so an existing row keeps its key.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.DAILY_SCHEDULE_ID = GetDbId<DAILY_SCHEDULE>(mEntity.DailyScheduleGuid, (DAILY_SCHEDULE ds) => ds.ID, "GUID");
            // A start time of 08:30 is stored as 08:30 on the default date. TimeOfDay returns
            // 08:30 again, but a value of a day or more would lose its whole days.
            dbEntity.START_TIME = default(DateTime).Add(mEntity.StartTime);
            dbEntity.STOP_TIME = default(DateTime).Add(mEntity.StopTime);
        }
    }
}
