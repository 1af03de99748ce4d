/*
 * Bundles what a recording job needs: the archive event for one channel, the archive manager that
 * records it, and the scheduler that plans later intervals. The job type is passed in rather than
 * fixed, so this one data class serves both the start jobs and the stop jobs.
 */
using System;
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Data
{
	internal class RecordingJobData : JobDataBase
	{
		public MarshalArchiveEvent ArchiveEvent { get; private set; }
		public IArchiveManager ArchiveManager { get; private set; }
		public IArchiveScheduler ArchiveScheduler { get; private set; }

		public RecordingJobData(
			IArchiveManager archiveManager,
			IArchiveScheduler archiveScheduler,
			MarshalArchiveEvent archiveEvent,
			DateTime start,
			JobType jobType
		) : base(start, jobType)
		{
			ArchiveEvent = archiveEvent;
			ArchiveManager = archiveManager;
			ArchiveScheduler = archiveScheduler;
		}

		/// <summary>
		/// Moves the event's start time and the job's Start together, so the two cannot disagree.
		/// </summary>
		public void SetStart(DateTime date)
		{
			ArchiveEvent.StartTime = date;
			Start = date;
		}
	}
}
