/*
 * Carries only a start time for the connection-pool clearing job, tagging it with the
 * ClearConnectionPool job type in the base data.
 */
using System;
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Data
{
	public class ClearConnectionPoolJobData : JobDataBase
	{
		public ClearConnectionPoolJobData(
			DateTime start
		) : base(start, JobType.ClearConnectionPool)
		{
		}
	}
}
