/*
 * Does the start side of a scheduled recording. It starts ordinary recording for the channel
 * unless it is already running, then registers the job as the channel's current one. Last, it asks
 * the archive scheduler to plan the channel's next interval.
 */
using System;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;

namespace GARVOLIX.TaskServer.Schedulers.Archive.JobThreads
{
	internal class RecordingStartJobThread : RecordingJobThread
	{
		private readonly IArchiveScheduler _archiveScheduler;

		public RecordingStartJobThread(RecordingJobData jobData)
			: base(jobData)
		{
			_archiveScheduler = jobData.ArchiveScheduler;
		}

		public override string Name
		{
			get { return string.Format("RecordingStartJobThread for ChannelGuid: {0}", _archiveEvent.ChannelGuid); }
		}

		protected override void StartInternal()
		{
			try
			{
				SchedulerLogger.Logger.Debug(Resource.RecordingStartJobThread_ScheduleChannel,_archiveEvent.ChannelGuid);

				// Checking first prevents a second start of ordinary recording; the job is still
				// registered and the next interval still planned either way.
				if (!_archiveManager.IsRecording(_archiveEvent.ChannelGuid, MarshalObjects.Marshal.Archive.MarshalRecordEventType.Ordinary))
				{
					_archiveManager.StartAsync(_archiveEvent);
				}

				RecordingJobHolder.Instance.AddJob(_archiveEvent.ChannelGuid, _jobData);
				// The next interval is looked up from one millisecond after this job's start, not
				// from the start itself.
				_archiveScheduler.AddNextWaitInterval(_archiveEvent.ChannelGuid,_jobData.Start.AddMilliseconds(1));
			}
			catch (Exception ex)
			{
				SchedulerLogger.Logger.Debug(Resource.RecordingStartJobThread_ExceptionForChannel, _archiveEvent.ChannelGuid, ex.Message);
				SchedulerLogger.Logger.Debug(Resource.RecordingStartJobThread_StackTraceForChannel, _archiveEvent.ChannelGuid, ex.StackTrace);

				// Rethrown after logging so the failure reaches the ThreadedTask or the StartSync
				// caller.
				throw;
			}
		}
	}
}
