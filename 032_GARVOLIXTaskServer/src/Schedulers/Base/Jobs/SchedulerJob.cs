using System;

using Quartz;

namespace GARVOLIX.TaskServer.Schedulers.Base.Jobs
{
    /// <summary>
    /// The Quartz job that runs an ISchedulerJob: a new T for every firing, as Quartz creates a new
    /// job instance each time; an exception of the job reaches Quartz as the failed task.
    /// </summary>
    public class SchedulerJob<T> : IJob where T : ISchedulerJob
    {
        public System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            try
            {
                Activator.CreateInstance<T>().Execute(context);
                return System.Threading.Tasks.Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return System.Threading.Tasks.Task.FromException(ex);
            }
        }
    }
}
