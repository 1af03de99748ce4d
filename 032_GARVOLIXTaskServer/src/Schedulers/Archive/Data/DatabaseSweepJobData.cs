/*
 * Carries only a start time for the database sweep job, tagging it with the DatabaseSweep job type
 * in the base data.
 */
using System;
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Data
{
	public class DatabaseSweepJobData : JobDataBase
	{
		public DatabaseSweepJobData(
			DateTime start
		) : base(start, JobType.DatabaseSweep)
		{
		}
	}
}
