/*
 * Quartz-run job that logs a line and then empties every Firebird client connection pool, so later
 * connections are opened afresh.
 */
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Jobs
{
	public class ClearConnectionPoolJob : ISchedulerJob
	{
		public void Execute(IJobExecutionContext context)
		{
			SchedulerLogger.Logger.Debug("Executing ClearConnectionPoolJob");

			FbConnection.ClearAllPools();
		}
	}
}
