/*
 * Manages stored schedules: it builds a new schedule holding one daily schedule per day type under
 * a free default name, loads schedules with their daily schedules and holiday dates, checks them
 * before saving and removes them together with their children. Create builds the object graph and
 * passes it to the inherited Save, and the protected overrides provide this entity's validation,
 * insert, delete, post-save and loading steps. Child rows are always saved or removed through the
 * daily-schedule and holiday-date business objects, never through this class's own repository.
 * Every save or delete ends by notifying clients and reinitializing the archive scheduler.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;

using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Schedules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules
{
    internal class ScheduleImp : BusinessLogicBaseImp<MarshalSchedule, IScheduleRepository, IValidator<MarshalSchedule>>,
                                 IScheduleImp,
                                 IScheduleFacade
    {
        #region IScheduleFacade

        /// <summary>
        /// Create Schedule and DailySchedule for all DayType
        /// </summary>
        /// <returns>Returns Created Schedule</returns>
        public MarshalSchedule Create()
        {
            // Any failure, including a validation error raised inside Save, is rethrown as a new
            // BusinessLogicException that carries only the original message.
            try
            {
                MarshalSchedule schedule = new MarshalSchedule()
                                               {
                                                   Guid = Guid.NewGuid(),
                                                   Name = GetNewName()
                                               };
                // Marking the schedule as created makes ValidateEntity run the unique-name check,
                // because that check is limited to IsCreated entities.
                schedule.SetCreated();

                // Each MarshalDayType member gets one daily schedule, with the enum value stored
                // as its int, so a new schedule always covers every day type.
                foreach (object dayType in Enum.GetValues(typeof (MarshalDayType)))
                {
                    MarshalDailySchedule mDay = new MarshalDailySchedule()
                                                    {
                                                        Guid = Guid.NewGuid(),
                                                        DayType = (int) dayType
                                                    };
                    mDay.SetCreated();

                    schedule.DailySchedules.Add(mDay);
                }

                // AddEntityInternal stamps each daily schedule with this schedule's Guid, and
                // AfterSave then saves each daily schedule through _dailyScheduleImp.
                Save(schedule);

                // The days were marked created before saving; once Save returns they are marked
                // saved, so the returned graph matches what was stored.
                foreach (MarshalDailySchedule day in schedule.DailySchedules)
                    day.SetSavedOk();

                return schedule;
            }
            catch (Exception e)
            {
                throw new BusinessLogicException(e.Message);
            }
        }

        public MarshalSchedule GetScheduleByChannelGuid(Guid channelGuid)
        {
            var ret = _scheduleRepository.GetScheduleByChannelGuid(channelGuid);
            // The repository can return null when no schedule is bound to the channel; in that
            // case null is returned and no children are loaded.
            if (ret!=null)
            FillData(ret);
            return ret;
        }

        public Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid)
        {
            var channelToScheduleDict = _scheduleRepository.GetChannelsBySchedules(serverGuid);

            // The dictionary is keyed by channel Guid, and each schedule value gets its daily
            // schedules and holiday dates loaded before it is returned.
            foreach (var schedule in channelToScheduleDict.Values)
                FillData(schedule);

            return channelToScheduleDict;
        }

        public bool IsScheduleUsedInRules(Guid schedule)
        {
            // The alarm-rule business object is resolved from the container on every call here,
            // while the _alarmRuleImp field resolves it once, lazily.
            IAlarmRuleImp alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
            return alarmRuleImp.IsScheduleUsedInRules(schedule);            
        }

        public bool HasChannelsIdsForScheduleId(Guid scheduleGuid)
        {
            return _scheduleRepository.HasChannelsIdsForScheduleGuid(scheduleGuid);
        }

        #endregion

        #region Interface

        /// <summary>
        /// If no existing schedule name starts with the default name, the default name is used.
        /// Otherwise the suffixes " (1)", " (2)" and so on are tried, and the first free one is
        /// returned. For example, if "X" and "X (1)" exist, the result is "X (2)".
        /// </summary>
        public string GetNewName()
        {
            var schedules = _scheduleRepository.GetScheduleStartWithName(TaskServerResources.ScheduleImp_DefaultScheduleName);

            if (schedules.Count == 0)
                return TaskServerResources.ScheduleImp_DefaultScheduleName;

            for (int i = 1; i < Int32.MaxValue; ++i)
            {
                string scheduleName = TaskServerResources.ScheduleImp_DefaultScheduleName + " (" + i + ")";

                if (schedules.FirstOrDefault(s =>s.Name == scheduleName) == null)
                   return scheduleName;
            }

            // This line is reached only when every suffix from 1 up to Int32.MaxValue - 1 is
            // already taken.
            return TaskServerResources.ScheduleImp_DefaultScheduleName;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Intervals are checked only for a schedule that is not being deleted. The name check
        /// applies only to new schedules.
        /// </summary>
        protected override void ValidateEntity(MarshalSchedule mEntity)
        {
            if (!mEntity.IsDeleted)
            {
                var scheduleIntervalVal = IoCServiceServer.Instance.Get<IValidator<MarshalScheduleInterval>>();
                foreach (var mDailySchedule in mEntity.DailySchedules)
                {
                    foreach (var mScheduleInterval in mDailySchedule.Intervals)
                    {
                        var res = scheduleIntervalVal.Validate(mScheduleInterval);
                        // The first invalid interval throws, so the remaining intervals are not
                        // checked.
                        res.ThrowIfHasException();
                    }
                }
            }

            // Any existing schedule with the same name blocks the creation, and the message
            // includes the rejected name.
            if (mEntity.IsCreated && _scheduleRepository.HasScheduleWithName(mEntity.Name))
                throw new BusinessLogicException(String.Format(TaskServerResources.ScheduleImp_NotUniqueName, mEntity.Name));
        }

        /// <summary>
        /// The parent row is created first. Each holiday date and daily schedule is then marked
        /// created and linked by ScheduleGuid, so that saving them in AfterSave inserts them under
        /// this schedule.
        /// </summary>
        protected override void AddEntityInternal(MarshalSchedule mEntity)
        {
            _scheduleRepository.Create(mEntity);

            foreach (MarshalHolidayDate mHolidayDate in mEntity.HolidayDates)
            {
                mHolidayDate.SetCreated();
                mHolidayDate.ScheduleGuid = mEntity.Guid;
            }

            foreach (MarshalDailySchedule mDailySchedule in mEntity.DailySchedules)
            {
                mDailySchedule.SetCreated();
                mDailySchedule.ScheduleGuid = mEntity.Guid;
            }
        }

        protected override void RemoveEntityInternal(MarshalSchedule mEntity)
        {
            // Проверить что данный шаблон можно удалить - его не используют каналы и алгоритм записи
            try
            {
                // Each guard throws a BusinessLogicException naming the schedule Guid. The
                // DbUpdateException handler below does not catch these, so they reach the caller
                // unchanged.
                if (IsScheduleUsedInRules(mEntity.Guid))
                {
                    throw new BusinessLogicException(
                        string.Format(TaskServerResources.ScheduleImp_IsScheduleUsedInRules, mEntity.Guid));                    
                }

                if (HasChannelsIdsForScheduleId(mEntity.Guid))
                {
                    throw new BusinessLogicException(
                        string.Format(TaskServerResources.ScheduleImp_HasChannelsIdsForScheduleId, mEntity.Guid));     
                }
                
                //Для удаляемой записи заменяем расписание по умолчанию
                List<MarshalAlarmRule> rules = _alarmRuleImp.Value.GetBySchedule(mEntity.Guid);
                if (rules.Count > 0)
                {
                    // Every rule returned by GetBySchedule is reassigned to the DefaultSchedule
                    // configured in the server parameters.
                    rules.ForEach(rule =>  _alarmRuleImp.Value.SetSchedule(rule.Guid, ServerNodeParameters.Instance.CommonParameters.DefaultSchedule));
                }

                // The holiday dates and daily schedules are removed before the schedule itself. A
                // remaining database reference surfaces as DbUpdateException and is turned into a
                // message that names the schedule.
                _holidayDateImp.RemoveAll(mEntity.Guid);
                _dailyScheduleImp.RemoveAll(mEntity.Guid);
                _scheduleRepository.Delete(mEntity);
            }
            catch (DbUpdateException ex)
            {
                throw new BusinessLogicException(String.Format(TaskServerResources.Schedule_NotDeleteForeignKey, mEntity.Name), ex);
            }
        }

        /// <summary>
        /// Children are saved only when the schedule was not deleted. The client event and the
        /// archive reinitialization run after every save, deletes included.
        /// </summary>
        protected override void AfterSave(MarshalSchedule mEntity)
        {
            if (!mEntity.IsDeleted)
            {
                UpdateHolidayDates(mEntity);
                UpdateDailySchedules(mEntity);
            }

            // Notify all Clients
            EventHolder.Instance.RaiseEvent(new ScheduleChanged(mEntity));

            // Reinitialize all Recorder channels
            IoCServiceServer.Instance.Get<IArchiveScheduler>().Reinitialization();
        }

        /// <summary>
        /// Each holiday date goes through the holiday-date business object's own Save, not through
        /// this class's repository.
        /// </summary>
        private void UpdateHolidayDates(MarshalSchedule schedule)
        {
            foreach (MarshalHolidayDate mHoliday in schedule.HolidayDates)
                _holidayDateImp.Save(mHoliday);
        }

        /// <summary>
        /// Each daily schedule goes through the daily-schedule business object's own Save, not
        /// through this class's repository.
        /// </summary>
        private void UpdateDailySchedules(MarshalSchedule schedule)
        {
            foreach (MarshalDailySchedule mDailySchedule in schedule.DailySchedules)
                _dailyScheduleImp.Save(mDailySchedule);
        }

        /// <summary>
        /// When isLoadChild is set, both child collections are replaced with fresh copies loaded by
        /// schedule Guid, and anything already held in them is discarded.
        /// </summary>
        protected override void FillData(MarshalSchedule mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
                return;

            if (isLoadChild)
            {
                mEntity.DailySchedules = _dailyScheduleImp.GetDailySchedules(mEntity.Guid);
                mEntity.HolidayDates = _holidayDateImp.GetHolidayDates(mEntity.Guid);
            }
        }

        /// <summary>
        /// All collaborators are resolved from the container when the instance is constructed.
        /// </summary>
        private readonly IScheduleRepository _scheduleRepository = IoCServiceServer.Instance.Get<IScheduleRepository>();

        private readonly IDailyScheduleImp _dailyScheduleImp = IoCServiceServer.Instance.Get<IDailyScheduleImp>();
        private readonly IHolidayDatesImp _holidayDateImp = IoCServiceServer.Instance.Get<IHolidayDatesImp>();
        /// <summary>
        /// The alarm-rule business object is resolved only on first use in RemoveEntityInternal,
        /// not during construction.
        /// </summary>
        private readonly Lazy<IAlarmRuleImp> _alarmRuleImp = new Lazy<IAlarmRuleImp>(IoCServiceServer.Instance.Get<IAlarmRuleImp>);

        #endregion
    }
}
