/*
 * Does the stop side of a scheduled recording. It first drops the channel's current job from
 * RecordingJobHolder. It then stops ordinary recording at the job's start time. The exception is a
 * stop at 23:59:59 whose next interval begins within one second; then recording carries on across
 * midnight.
 */
using System;
using System.Diagnostics;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Archive;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.Schedulers.Archive.JobThreads
{
	internal class RecordingStopJobThread : RecordingJobThread
	{
		public RecordingStopJobThread(RecordingJobData jobData)
			: base(jobData)
		{
		}

		public override string Name
		{
			get { return string.Format("RecordingStopJobThread for ChannelGuid: {0}", _archiveEvent.ChannelGuid); }
		}

		protected override void StartInternal()
		{
			try
			{
				SchedulerLogger.Logger.Debug(Resource.RecordingStopJobThread_StoppedScheduleForChannel, _archiveEvent.ChannelGuid);

				RecordingJobHolder.Instance.RemoveJob(_archiveEvent.ChannelGuid);

				var intervalsShouldntBeStopped = true;

				// Only a stop at exactly 23:59:59, with no fraction of a second, counts as a day
				// boundary. For example, a next interval starting at 00:00:00 is 1 second away,
				// not more than 1, so recording keeps running; one starting at 00:00:05 is 6
				// seconds away, so recording stops.
				if (_jobData.Start.TimeOfDay == new TimeSpan(23, 59, 59))
				{
					var nextIntevalDef = _jobData.ArchiveScheduler.GetNextInterval(_jobData.Start, _archiveEvent.ChannelGuid, true);

					// With no next interval the default of true stands and recording is stopped.
					if (nextIntevalDef != null)
					{
						intervalsShouldntBeStopped = (nextIntevalDef.Start - _jobData.Start).TotalSeconds > 1;
					}
				}

				if (intervalsShouldntBeStopped)
				{
					_archiveManager.StopAsync(_archiveEvent.ChannelGuid, MarshalRecordEventType.Ordinary, _jobData.Start);
				}
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Error("Exception for channel: {0}, Message: {1}", _archiveEvent.ChannelGuid, ex.Message);
				SchedulerLogger.Logger.Error("StackTrace for channel: {0}, Message: {1}", _archiveEvent.ChannelGuid, ex.StackTrace);

				throw;
			}
		}
	}
}
