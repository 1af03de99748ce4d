/*
 * Keeps one-time and daily jobs in a single Quartz scheduler and groups them by a caller key. The
 * key becomes the Quartz group, each job's Id becomes its name, and the JobDataBase itself is
 * stored in the job data map under JobDataBase.Key. Every lookup lists a group's job keys, fetches
 * each detail and casts that entry back. Removal matches on Id, while duplicate checks and queries
 * match on JobType plus Start. Public methods take one lock and the private helpers assume it is
 * held, so the async Quartz calls are blocked on with Wait or Result inside it.
 */
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;
using GARVOLIX.Utils.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.TaskServer.Schedulers.Base
{
    public class QuartzScheduler : ISchedulerBase
    {
        private readonly IScheduler _scheduler;
        /// <summary>
        /// Serializes all public members. Monitor locks are reentrant, so IsExist(key, jobData) can
        /// call the other IsExist overload while already holding this lock.
        /// </summary>
        private readonly Object _lockObj = new Object();

        /// <summary>
        /// Blocks until StdSchedulerFactory supplies the default scheduler, then starts it, so jobs
        /// added later fire as soon as their triggers come due.
        /// </summary>
        public QuartzScheduler()
        {
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().Result;
            _scheduler.Start().Wait();
        }

        /// <summary>
        /// Schedules one run at jobData.Start. If the group already holds a job with the same
        /// JobType and Start, nothing is added and no error is raised.
        /// </summary>
        public void AddJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob
        {
            lock (_lockObj)
            {
                AddJobInternal<T>(key, jobData);
            }
        }

        /// <summary>
        /// Deletes every job in the group named by key. The debug line is written even when the
        /// group was empty.
        /// </summary>
        public void RemoveJobs(string key)
        {
            lock (_lockObj)
            {
                IEnumerable<JobKey> jobKeys = GetJobKeys(key);
                foreach (var jobKey in jobKeys)
                {
                    _scheduler.DeleteJob(jobKey).Wait();
                }
                SchedulerLogger.Logger.Debug(Resource.QuartzScheduler_RemovedAllTasksFromSchedule, key);
            }
        }

        /// <summary>
        /// Returns true only if a job with jobData.Id was found in the group and deleted; a null
        /// jobData gives false.
        /// </summary>
        public bool RemoveJob(string key, JobDataBase jobData)
        {
            lock (_lockObj)
            {
                return RemoveJobInternal(key, jobData);
            }
        }

        /// <summary>
        /// Walks every job group the scheduler holds and deletes each job in it, including groups
        /// not added through this class.
        /// </summary>
        public void RemoveAllJobs()
        {
            lock (_lockObj)
            {
                var jobGroups = _scheduler.GetJobGroupNames().Result;
                foreach (var jobG in jobGroups)
                {
                    IEnumerable<JobKey> jobKeys = GetJobKeys(jobG);
                    foreach (var jobKey in jobKeys)
                    {
                        _scheduler.DeleteJob(jobKey).Wait();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the earliest job of the given type in the group whose Start is at or after date,
        /// or null when no job qualifies.
        /// </summary>
        public JobDataBase GetNextJob(string key, DateTime date, JobType type)
        {
            lock (_lockObj)
            {
                return GetNextJobInternal(key, date, type);
            }
        }

        public bool IsExist(string key, JobDataBase jobData)
        {
            lock (_lockObj)
            {
                return IsExist(key, jobData.Start, jobData.JobType);
            }
        }

        /// <summary>
        /// Looks for a job with exactly this JobType and Start in the group. Id is not compared, so
        /// the result matches the duplicate test used when adding.
        /// </summary>
        public bool IsExist(string key, DateTime date, JobType type)
        {
            lock (_lockObj)
            {
                IEnumerable<JobKey> jobKeys = GetJobKeys(key);

                foreach (var jobKey in jobKeys)
                {
                    IJobDetail jobDetail = _scheduler.GetJobDetail(jobKey).Result;
                    JobDataBase data = (JobDataBase)jobDetail.JobDataMap[JobDataBase.Key];
                    if (data.JobType == type && data.Start == date)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Counts jobs of the listed types per minute bucket across all groups and returns, in
        /// ascending order, the buckets that hold at least limit jobs. With limit 3, three matching
        /// jobs whose Start values land in one bucket return that bucket, while a bucket with two
        /// jobs does not. With a limit of 0 or less, every populated bucket is returned.
        /// </summary>
        public IEnumerable<DateTime> GetMinutesOfBigNumberOfScheduledJobs(int limit, JobType[] types)
        {
            Dictionary<DateTime, int> minutes = new Dictionary<DateTime, int>();

            lock (_lockObj)
            {
                var jobGroups = _scheduler.GetJobGroupNames().Result;
                foreach (var jobG in jobGroups)
                {
                    var jobKeys = GetJobKeys(jobG);
                    foreach (var jobKey in jobKeys)
                    {
                        IJobDetail jobDetail = _scheduler.GetJobDetail(jobKey).Result;
                        JobDataBase jobData = (JobDataBase)jobDetail.JobDataMap[JobDataBase.Key];

                        if (!types.Contains(jobData.JobType))
                            continue;

                        // The Ceil helper with a one-minute step maps each Start to a bucket, so
                        // jobs that fall in the same step share one dictionary entry.
                        var minutesAddedJob = jobData.Start.Ceil(TimeSpan.FromMinutes(1));

                        if (minutes.ContainsKey(minutesAddedJob))
                            minutes[minutesAddedJob] += 1;
                        else
                            minutes.Add(minutesAddedJob, 1);
                    }
                }

                // ToList runs the query while the lock is still held, instead of deferring it to
                // the caller.
                return minutes.Where((x) => x.Value >= limit).Select(x => x.Key).OrderBy(x => x).ToList();
            }
        }

        /// <summary>
        /// Uses a cron trigger that fires every day at the hour and minute of Start. The date and
        /// seconds of Start are ignored, so a Start of 02:30:45 fires daily at 02:30. A job with
        /// the same JobType and Start in the group is skipped silently, as in AddJob.
        /// </summary>
        public void AddEverydayJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob
        {
            lock (_lockObj)
            {
                IJobDetail jobDetail;
                if (CreateJobDetail<T>(key, jobData, out jobDetail))
                {
                    ITrigger trigger = CreateJobEverydayTrigger(jobDetail, jobData);
                    _scheduler.ScheduleJob(jobDetail, trigger).Wait();
                    SchedulerLogger.Logger.Debug(Resource.QuartzScheduler_DailyTaskAddedToSchedule,
                    key, jobData.JobType, jobData.Start.Hour, jobData.Start.Minute);
                }
            }
        }

        /// <summary>
        /// The caller must hold _lockObj. The duplicate check in CreateJobDetail and the
        /// ScheduleJob call must run under one lock, so two concurrent adds of the same job cannot
        /// both pass the check.
        /// </summary>
        private void AddJobInternal<T>(string key, JobDataBase jobData) where T : ISchedulerJob
        {
            IJobDetail jobDetail;
            if (CreateJobDetail<T>(key, jobData, out jobDetail))
            {
                ITrigger trigger = CreateJobTrigger(jobDetail, jobData);
                _scheduler.ScheduleJob(jobDetail, trigger).Wait();
                SchedulerLogger.Logger.Debug(Resource.QuartzScheduler_TaskAddedToSchedule, key, jobData.JobType, jobData.Start);
            }
        }

        /// <summary>
        /// Stops at the first job whose stored Id equals jobData.Id. Start and JobType are used
        /// only in the log message.
        /// </summary>
        private bool RemoveJobInternal(string key, JobDataBase jobData)
        {
            if (jobData == null)
            {
                return false;
            }

            IEnumerable<JobKey> jobKeys = GetJobKeys(key);
            foreach (var jobKey in jobKeys)
            {
                IJobDetail jobDetail = _scheduler.GetJobDetail(jobKey).Result;

                JobDataBase data = (JobDataBase)jobDetail.JobDataMap[JobDataBase.Key];

                if (data.Id == jobData.Id)
                {
                    _scheduler.DeleteJob(jobKey).Wait();
                    SchedulerLogger.Logger.Debug(Resource.QuartzScheduler_TaskDeletedFromSchedule, key, jobData.JobType, jobData.Start);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filters by type first, then keeps Starts at or after date and picks the smallest.
        /// OrderBy is stable, so equal Starts resolve to the first job listed by Quartz.
        /// </summary>
        private JobDataBase GetNextJobInternal(string key, DateTime date, JobType type)
        {
            var jobKeys = GetJobKeys(key);
            List<JobDataBase> jobsData = new List<JobDataBase>();
            foreach (var jobKey in jobKeys)
            {
                var jobDetail = _scheduler.GetJobDetail(jobKey).Result;
                var jobData = (JobDataBase)jobDetail.JobDataMap[JobDataBase.Key];

                if (jobData.JobType == type)
                {
                    jobsData.Add(jobData);
                }
            }

            var nextJob = jobsData.Where(d => d.Start >= date).OrderBy(d => d.Start).FirstOrDefault();

            return nextJob;
        }

        /// <summary>
        /// Returns false and passes back the existing detail when the group already has a job with
        /// the same JobType and Start. Otherwise it builds a SchedulerJob&lt;T&gt; detail named by
        /// jobData.Id within group key. Ids must therefore be unique within a key, because Quartz
        /// refuses a second job with the same name and group.
        /// </summary>
        private bool CreateJobDetail<T>(string key, JobDataBase jobData, out IJobDetail jobDetail) where T : ISchedulerJob
        {
            jobDetail = GetJobDetail(key, jobData);
            if (jobDetail != null)
            {
                return false;
            }
            JobDataMap jobDataMap = new JobDataMap();
            jobDataMap.Add(JobDataBase.Key, jobData);

            jobDetail = JobBuilder.Create<SchedulerJob<T>>()
                .SetJobData(jobDataMap)
                .WithIdentity(jobData.Id.ToString(), key)
                .Build();
            return true;
        }

        /// <summary>
        /// A trigger without a schedule fires once, at Start.
        /// </summary>
        private ITrigger CreateJobTrigger(IJobDetail jobDetail, JobDataBase jobData)
        {
            return TriggerBuilder.Create()
                        .ForJob(jobDetail)
                        .StartAt(jobData.Start)
                        .Build();
        }

        private ITrigger CreateJobEverydayTrigger(IJobDetail jobDetail, JobDataBase jobData)
        {
            return TriggerBuilder.Create()
                        .ForJob(jobDetail)
                        .WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(jobData.Start.TimeOfDay.Hours, jobData.Start.TimeOfDay.Minutes))
                        .Build();
        }

        /// <summary>
        /// Lists the job keys of the group whose name equals key. An unknown key yields an empty
        /// set.
        /// </summary>
        private IEnumerable<JobKey> GetJobKeys(string key)
        {
            GroupMatcher<JobKey> groupMacher = GroupMatcher<JobKey>.GroupEquals(key);
            return _scheduler.GetJobKeys(groupMacher).Result;
        }

        /// <summary>
        /// Returns the first job in the group with a matching JobType and Start, or null. A listed
        /// key whose detail is no longer found also ends the search with null.
        /// </summary>
        private IJobDetail GetJobDetail(string key, JobDataBase jobData)
        {
            IEnumerable<JobKey> jobKeys = GetJobKeys(key);

            foreach (var jobKey in jobKeys)
            {
                IJobDetail jobDetail = _scheduler.GetJobDetail(jobKey).Result;
                if (jobDetail == null)
                {
                    return null;
                }
                JobDataBase data = (JobDataBase)jobDetail.JobDataMap[JobDataBase.Key];
                if (data.JobType == jobData.JobType && data.Start == jobData.Start)
                {
                    return jobDetail;
                }
            }

            return null;
        }

        /// <summary>
        /// Shuts down the Quartz scheduler and waits for it to finish. A shut-down Quartz scheduler
        /// cannot be started again, so this instance cannot schedule afterwards.
        /// </summary>
        public void Dispose()
        {
            _scheduler.Shutdown().Wait();
        }
    }
}
