using System;
using System.Collections.Generic;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;

namespace GARVOLIX.TaskServer.Schedulers.Base
{
    /// <summary>
    /// Quartz-based job scheduler where jobs are grouped under a string key.
    /// </summary>
    public interface ISchedulerBase : IDisposable
    {
        /// <summary>
        /// T is the job type to run; jobData carries its parameters.
        /// </summary>
        void AddJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob;

        /// <summary>
        /// Same as AddJob but the job repeats every day.
        /// </summary>
        void AddEverydayJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob;

        /// <summary>
        /// Removes every job under the key.
        /// </summary>
        void RemoveJobs(string key);

        /// <summary>
        /// Removes only the job matching jobData under the key; the bool tells whether one was
        /// found.
        /// </summary>
        bool RemoveJob(string key, JobDataBase jobData);

        void RemoveAllJobs();

        /// <summary>
        /// Next job of the given type under the key after the date.
        /// </summary>
        JobDataBase GetNextJob(string key, DateTime date, JobType type);

        bool IsExist(string key, JobDataBase jobData);

        /// <summary>
        /// Checks by time and type instead of by the job data.
        /// </summary>
        bool IsExist(string key, DateTime date, JobType type);

        /// <summary>
        /// Возвращает отсртированный массив времен (минуты)
        /// которые указывают когда будет осуществлено
        /// большое кол-во запланированных работ.
        /// Если минута больше 59 то она указывает на следующий час
        /// </summary>
        /// <param name="limit">сколько интервалов</param>
        /// <param name="types">типы работ</param>
        /// <returns>сортированный массив времен (минуты)</returns>
        IEnumerable<DateTime> GetMinutesOfBigNumberOfScheduledJobs(int limit, JobType[] types);
    }
}
