using Quartz;

namespace GARVOLIX.TaskServer.Schedulers.Base.Jobs
{
    /// <summary>
    /// A job the scheduler runs at its trigger time; the job reads its data from
    /// context.JobDetail.JobDataMap[JobDataBase.Key]. Quartz runs it through SchedulerJob&lt;T&gt;.
    /// </summary>
    public interface ISchedulerJob
    {
        void Execute(IJobExecutionContext context);
    }
}
