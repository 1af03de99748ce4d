/*
 * Quartz entry point for stopping a scheduled recording, the mirror of the start job. It reads the
 * RecordingJobData stored under JobDataBase.Key and writes a per-run log entry. It then runs a
 * RecordingStopJobThread asynchronously, so Execute returns before the stop work finishes. Missing
 * or wrongly typed data is logged and rethrown to Quartz.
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
	internal class StopRecordingJob : ISchedulerJob
	{
		public void Execute(IJobExecutionContext context)
		{
			try
			{
				// The as-cast yields null for an entry of another type, which the next check
				// reports as an argument error.
				var data = context.JobDetail.JobDataMap[JobDataBase.Key] as RecordingJobData;
				ExceptionHelper.ThrowIfArgumentIsNull(data, "data is null");
				ExceptionHelper.ThrowIfArgumentIsNull(data.ArchiveEvent, "data.ArchiveEvent is null");

				CreateLogFile(data);

				var jobThread = new RecordingStopJobThread(data);
				jobThread.StartAsync();
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Error("StopRecordingJob Exception: {0}", ex.Message);
				SchedulerLogger.Logger.Error("StopRecordingJob StackTrace: {0}", ex.StackTrace);
				throw;
			}
		}

		/// <summary>
		/// A fresh guid in the logger name separates each run's log from earlier ones. Failures
		/// here are logged and not rethrown, so the stop itself still goes ahead.
		/// </summary>
		private void CreateLogFile(RecordingJobData data)
		{
			try
			{
				var logger = RecordingLoggerProvider.Create(string.Format("{0}_StopRecordingJob_{1}", data.ArchiveEvent.ChannelGuid, Guid.NewGuid()), false);

				logger.Debug("StopRecordingJob start: {0}", DateTime.Now);
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Error("StopRecordingJob Exception: {0}", ex.Message);
				SchedulerLogger.Logger.Error("StopRecordingJob StackTrace: {0}", ex.StackTrace);
			}
		}
	}
}
