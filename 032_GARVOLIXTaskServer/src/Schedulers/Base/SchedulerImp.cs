/*
 * Forwards each ISchedulerImp call unchanged to the ISchedulerBase passed to the constructor, with
 * no locking, checks or state of its own. Thread safety and duplicate handling come from the
 * wrapped scheduler, such as QuartzScheduler. Dispose disposes that scheduler, so this wrapper
 * owns it, and it must not be shared with another user that still needs it.
 */
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.Schedulers.Base
{
    public class SchedulerImp : ISchedulerImp
    {
        private readonly ISchedulerBase _scheduler;

        /// <summary>
        /// There is no null check, so a null scheduler fails only at the first forwarded call.
        /// </summary>
        public SchedulerImp(ISchedulerBase scheduler)
        {
            _scheduler = scheduler;
        }

        public void AddJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob
        {
            _scheduler.AddJob<T>(key, jobData);
        }

        public void AddEverydayJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob
        {
            _scheduler.AddEverydayJob<T>(key, jobData);
        }

        public void RemoveJobs(string key)
        {
            _scheduler.RemoveJobs(key);
        }

        public bool RemoveJob(string key, JobDataBase jobData)
        {
            return _scheduler.RemoveJob(key, jobData);
        }

        public void RemoveAllJobs()
        {
            _scheduler.RemoveAllJobs();
        }

        public JobDataBase GetNextJob(string key, DateTime date, JobType type)
        {
            return _scheduler.GetNextJob(key, date, type);
        }

        public bool IsExist(string key, DateTime date, JobType type)
        {
            return _scheduler.IsExist(key, date, type);
        }

        public bool IsExist(string key, JobDataBase jobData)
        {
            return _scheduler.IsExist(key, jobData);
        }

        public void Dispose()
        {
            _scheduler.Dispose();
        }


        public IEnumerable<DateTime> GetMinutesOfBigNumberOfScheduledJobs(int limit, JobType[] types)
        {
            return _scheduler.GetMinutesOfBigNumberOfScheduledJobs(limit, types);
        }
    }
}
