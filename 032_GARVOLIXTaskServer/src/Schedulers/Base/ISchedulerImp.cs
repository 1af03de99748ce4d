using System;
using System.Collections.Generic;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;

namespace GARVOLIX.TaskServer.Schedulers.Base
{
    /// <summary>
    /// Интерфейс для работы с задачами в планировщике технологического сервера.
    /// </summary>
    public interface ISchedulerImp
    {
        /// <summary>
        /// Добавить новую задачу в планировщик.
        /// </summary>
        void AddJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob;

        /// <summary>
        /// Добавить ежедневную задачу в планировщик.
        /// </summary>
        void AddEverydayJob<T>(string key, JobDataBase jobData) where T : ISchedulerJob;

        /// <summary>
        /// Удалить все задачи с указанным типом задачи.
        /// </summary>
        void RemoveJobs(string key);

        /// <summary>
        /// Удалить задачу с указанным типом задачи и датой.
        /// </summary>
        bool RemoveJob(string key, JobDataBase jobData);

        /// <summary>
        /// Удалить все задачи.
        /// </summary>
        void RemoveAllJobs();

        /// <summary>
        /// Получить информацию о ближайшей задаче указанного типа.
        /// </summary>
        JobDataBase GetNextJob(string key, DateTime date, JobType type);

        /// <summary>
        /// Узнать, существует ли задача указанного типа и даты.
        /// </summary>
        bool IsExist(string key, JobDataBase jobData);

        /// <summary>
        /// Узнать, существует ли задача указанного типа и даты.
        /// </summary>
        bool IsExist(string key, DateTime date, JobType type);

        /// <summary>
        /// Освобождает неуправляемые ресурсы.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Получить список минут, в которых запланировано большое количество задач указанных типов.
        /// </summary>
        /// <param name="limit">Количество запланированных задач в минуту.</param>
        /// <param name="types">Список типов задач.</param>
        IEnumerable<DateTime> GetMinutesOfBigNumberOfScheduledJobs(int limit, JobType[] types);

    }
}
