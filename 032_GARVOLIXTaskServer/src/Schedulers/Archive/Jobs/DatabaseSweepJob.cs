/*
 * Quartz-run job that builds a new DbMaintanace helper on each run and starts a database sweep
 * through it.
 */
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.Repository.Utils;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Jobs
{
	public class DatabaseSweepJob : ISchedulerJob
	{
		public void Execute(IJobExecutionContext context)
		{
			var dbmaintanace = new DbMaintanace();
			dbmaintanace.StartDbSweep();
		}
	}
}
