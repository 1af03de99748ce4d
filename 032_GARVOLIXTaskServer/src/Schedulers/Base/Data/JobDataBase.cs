using System;
using Quartz;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;

namespace GARVOLIX.TaskServer.Schedulers.Base.Data
{
	/// <summary>
	/// base class for job data
	/// Every job data which is to be used with a Quartz Job must derive from this abstract base class
	/// because the static Key property is used to get the data from the job
	/// </summary>
	public abstract class JobDataBase
	{
		public Guid Id { get; private set; }

		public DateTime Start { get; protected set; }

		public JobType JobType { get; protected set; }

		protected JobDataBase(DateTime start, JobType jobType)
		{
			// A fresh Id for each instance, even when two jobs share a start time and type.
			Id = Guid.NewGuid();
			Start = start;
			JobType = jobType;
		}

		/// <summary>
		/// Every job data object goes into the JobDataMap under this one key, so a job holds a
		/// single data object and reads it back by casting to its own type.
		/// </summary>
		public static string Key
		{
			get { return "JobDataBase"; }
		}
	}
}
