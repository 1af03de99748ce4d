using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Jobs;
using GARVOLIX.TaskServer.Schedulers.Base;
using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Archive
{
    /// <summary>
    /// Scheduled recording: for each channel of this server recording by its schedule, the start and the
    /// stop of its current or next schedule interval are queued as jobs under the channel's guid;
    /// each start job queues the interval after it (RecordingStartJobThread).
    /// </summary>
    public class ArchiveScheduler : IArchiveScheduler
    {
        /// <summary>
        /// DayType of the daily schedule that holiday dates use.
        /// </summary>
        private const int HolidayDayType = (int)MarshalDayType.Holiday;

        /// <summary>
        /// A week and a day: far enough to reach every weekday's intervals from any date.
        /// </summary>
        private const int DaysToSearch = 8;

        /// <summary>
        /// Group of the daily database upkeep jobs, their first choice of time, and the number of
        /// recording jobs that makes a minute busy for them.
        /// </summary>
        private const string DatabaseJobsKey = "Database";
        private static readonly TimeSpan DatabaseJobsTime = TimeSpan.FromHours(3);
        private const int BusyMinuteJobs = 1;

        private readonly ISchedulerImp _scheduler;
        private readonly IArchiveManager _archiveManager;
        private readonly IScheduleFacade _scheduleFacade;
        private readonly ISystemPerimeter _systemPerimeter;

        public ArchiveScheduler(ISchedulerImp scheduler, IArchiveManager archiveManager,
            IScheduleFacade scheduleFacade, ISystemPerimeter systemPerimeter)
        {
            _scheduler = scheduler;
            _archiveManager = archiveManager;
            _scheduleFacade = scheduleFacade;
            _systemPerimeter = systemPerimeter;
        }

        public void Initialization()
        {
            var schedules = _scheduleFacade.GetChannelsBySchedules(ServerNodeParameters.Instance.CurrentServer.Guid);
            foreach (var channelGuid in schedules.Keys)
            {
                // A channel keeps its schedule link in other record modes: only one by schedule is queued, as ChannelImp
                // does; the perimeter holds its record settings as last saved.
                var channel = _systemPerimeter.GetChannel(channelGuid);
                if (channel != null && channel.RecordSettings.RecordMode == RecordMode.Schedule)
                {
                    Initialization(channelGuid);
                }
            }
            AddDatabaseJobs();
        }

        /// <summary>
        /// A recording channel whose schedule no longer covers now stops, as a channel's own schedule change stops it.
        /// </summary>
        public void Reinitialization()
        {
            var now = DateTime.Now;
            foreach (var job in RecordingJobHolder.Instance.GetAll())
            {
                _scheduler.RemoveJobs(job.ArchiveEvent.ChannelGuid.ToString());
                var interval = GetNextInterval(now, job.ArchiveEvent.ChannelGuid);
                if (interval == null || interval.Start > now)
                {
                    RecordingJobHolder.Instance.RemoveJob(job.ArchiveEvent.ChannelGuid);
                    _archiveManager.StopAsync(job.ArchiveEvent.ChannelGuid, MarshalRecordEventType.Ordinary);
                }
            }
            Initialization();
        }

        /// <summary>
        /// Queues the interval the channel is in now (its start fires at once) or the next one.
        /// </summary>
        public void Initialization(Guid channelGuid)
        {
            _scheduler.RemoveJobs(channelGuid.ToString());

            var now = DateTime.Now;
            var interval = GetNextInterval(now, channelGuid);
            if (interval == null)
            {
                return;
            }

            AddInterval(channelGuid, interval, interval.Start < now ? now : interval.Start);
        }

        public DayInterval AddNextWaitInterval(Guid channelGuid, DateTime date)
        {
            var interval = GetNextInterval(date, channelGuid, true);
            if (interval != null)
            {
                AddInterval(channelGuid, interval, interval.Start);
            }
            return interval;
        }

        public DayInterval AddOrUpdateNextWaitInterval(Guid channelGuid, DateTime date)
        {
            var key = channelGuid.ToString();
            var nextStart = _scheduler.GetNextJob(key, date, JobType.Start);
            if (nextStart != null)
            {
                _scheduler.RemoveJob(key, nextStart);
                var nextStop = _scheduler.GetNextJob(key, nextStart.Start, JobType.Stop);
                _scheduler.RemoveJob(key, nextStop);
            }
            return AddNextWaitInterval(channelGuid, date);
        }

        public void RemoveJob(Guid channelGuid)
        {
            _scheduler.RemoveJobs(channelGuid.ToString());
            RecordingJobHolder.Instance.RemoveJob(channelGuid);
        }

        /// <summary>
        /// The first interval of the channel's schedule that has not ended at date (isNextWait:
        /// that starts after date); null when the channel has no schedule or no interval within
        /// DaysToSearch days.
        /// </summary>
        public DayInterval GetNextInterval(DateTime date, Guid channelGuid, bool isNextWait = false)
        {
            var schedule = _scheduleFacade.GetScheduleByChannelGuid(channelGuid);
            if (schedule == null)
            {
                return null;
            }

            for (var day = 0; day < DaysToSearch; day++)
            {
                var dayDate = date.Date.AddDays(day);
                var interval = GetDayIntervals(schedule, dayDate)
                    .FirstOrDefault(i => isNextWait ? i.Start > date : i.Stop > date);
                if (interval != null)
                {
                    return interval;
                }
            }
            return null;
        }

        public void Dispose()
        {
            _scheduler.Dispose();
        }

        /// <summary>
        /// A holiday date takes the holiday daily schedule when the schedule has one, any other
        /// date the daily schedule of its weekday; a permanent schedule covers the whole day.
        /// </summary>
        private static DayInterval[] GetDayIntervals(MarshalSchedule schedule, DateTime dayDate)
        {
            if (schedule.IsPermanent)
            {
                return new[] { new DayInterval(dayDate, TimeSpan.Zero, new TimeSpan(23, 59, 59)) };
            }

            MarshalDailySchedule daily = null;
            if (schedule.HolidayDates != null && schedule.HolidayDates.Any(h => h.Date.Date == dayDate))
            {
                daily = schedule.DailySchedules.FirstOrDefault(d => d.DayType == HolidayDayType);
            }
            if (daily == null)
            {
                daily = schedule.DailySchedules.FirstOrDefault(d => d.DayType == (int)dayDate.DayOfWeek.ConvertTo());
            }
            if (daily == null || daily.Intervals == null)
            {
                return new DayInterval[0];
            }

            return daily.Intervals
                .Select(i => new DayInterval(dayDate, i.StartTime, i.StopTime))
                .OrderBy(i => i.Start)
                .ToArray();
        }

        /// <summary>
        /// Queues the daily database sweep, and the clearing of the connection pools after it, at the
        /// first minutes from DatabaseJobsTime on in which no recording job is queued.
        /// </summary>
        private void AddDatabaseJobs()
        {
            _scheduler.RemoveJobs(DatabaseJobsKey);
            var busy = _scheduler.GetMinutesOfBigNumberOfScheduledJobs(BusyMinuteJobs, new[] { JobType.Start, JobType.Stop })
                .Select(m => m.TimeOfDay).ToList();
            var sweep = FirstFreeMinute(DateTime.Today.Add(DatabaseJobsTime), busy);
            _scheduler.AddEverydayJob<DatabaseSweepJob>(DatabaseJobsKey, new DatabaseSweepJobData(sweep));
            var clear = FirstFreeMinute(sweep.AddMinutes(1), busy);
            _scheduler.AddEverydayJob<ClearConnectionPoolJob>(DatabaseJobsKey, new ClearConnectionPoolJobData(clear));
        }

        private static DateTime FirstFreeMinute(DateTime from, ICollection<TimeSpan> busy)
        {
            while (busy.Contains(from.TimeOfDay))
            {
                from = from.AddMinutes(1);
            }
            return from;
        }

        private void AddInterval(Guid channelGuid, DayInterval interval, DateTime start)
        {
            // The perimeter's channel, with its device, streams and record settings, as the recording needs it.
            var channel = _systemPerimeter.GetChannel(channelGuid);
            // No stop time: the stop job gives the interval's, an earlier stop the time the recording stopped.
            var archiveEvent = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer, channel,
                start, null, MarshalRecordEventType.Ordinary) { Guid = Guid.NewGuid() };
            if (channel == null)
            {
                archiveEvent.ChannelGuid = channelGuid;
            }

            var key = channelGuid.ToString();
            _scheduler.AddJob<StartRecordingJob>(key,
                new RecordingJobData(_archiveManager, this, archiveEvent, start, JobType.Start));
            _scheduler.AddJob<StopRecordingJob>(key,
                new RecordingJobData(_archiveManager, this, archiveEvent, interval.Stop, JobType.Stop));
        }
    }
}
