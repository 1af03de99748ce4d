/*
 * Quartz entry point for starting a scheduled recording. It takes the RecordingJobData stored
 * under JobDataBase.Key in the job's data map and writes a per-run log entry. It then hands the
 * real work to a RecordingStartJobThread started asynchronously, so Execute returns without
 * waiting for recording to begin. Missing or wrongly typed data is logged and rethrown to Quartz.
 */
using System;
using System.Runtime.CompilerServices;
using FirebirdSql.Data.FirebirdClient;
using Quartz;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Archive.JobThreads;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.Schedulers.Archive.Jobs
{
	internal class StartRecordingJob : ISchedulerJob
	{
		public void Execute(IJobExecutionContext context)
		{
			try
			{
				// The as-cast yields null for an entry of another type, which the next check turns
				// into an exception instead of a later null dereference.
				var data = context.JobDetail.JobDataMap[JobDataBase.Key] as RecordingJobData;
				ExceptionHelper.ThrowIfArgumentIsNull(data, "data is null");
				ExceptionHelper.ThrowIfArgumentIsNull(data.ArchiveEvent, "data.ArchiveEvent is null");

				CreateLogFile(data);

				var jobThread = new RecordingStartJobThread(data);
				jobThread.StartAsync();
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Error("StartRecordingJob Exception: {0}", ex.Message);
				SchedulerLogger.Logger.Error("StartRecordingJob StackTrace: {0}", ex.StackTrace);
				throw;
			}
		}

		/// <summary>
		/// Each run gets its own logger name, built from the channel guid and a fresh guid. Any
		/// logging failure is logged and swallowed, so it cannot block the recording start.
		/// </summary>
		private void CreateLogFile(RecordingJobData data)
		{
			try
			{
				var logger = RecordingLoggerProvider.Create(string.Format("{0}_StartRecordingJob_{1}", data.ArchiveEvent.ChannelGuid, Guid.NewGuid()), false);

				logger.Debug("StartRecordingJob start: {0}", DateTime.Now);
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Error("StartRecordingJob Exception: {0}", ex.Message);
				SchedulerLogger.Logger.Error("StartRecordingJob StackTrace: {0}", ex.StackTrace);
			}
		}
	}
}
