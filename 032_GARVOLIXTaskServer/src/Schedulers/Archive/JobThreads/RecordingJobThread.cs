/*
 * Base for recording job workers. The constructor checks the job data once, caches its archive
 * manager and event, and wraps the subclass's StartInternal in a ThreadedTask. StartAsync runs
 * that work on the task, StartSync runs it on the calling thread, and Stop stops the task.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Data;
using GARVOLIX.TaskServer.Schedulers.Base.JobThreads;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.Schedulers.Archive.JobThreads
{
	internal abstract class RecordingJobThread : IJobThread
	{
		private readonly ThreadedTask _thread;
		protected readonly IArchiveManager _archiveManager;
		protected readonly MarshalArchiveEvent _archiveEvent;
		protected readonly RecordingJobData _jobData;

		protected RecordingJobThread(RecordingJobData jobData)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(jobData, "jobData is null");
			ExceptionHelper.ThrowIfArgumentIsNull(jobData.ArchiveManager, "archiveManager is null");
			ExceptionHelper.ThrowIfArgumentIsNull(jobData.ArchiveEvent, "ArchiveEvent is null");
			ExceptionHelper.ThrowIfArgumentIsNull(jobData.ArchiveEvent.ChannelGuid, "ChannelGuid is 0");

			_jobData = jobData;
			_archiveManager = jobData.ArchiveManager;
			_archiveEvent = jobData.ArchiveEvent;

			// Name is read here, during base construction, so an overriding Name runs before the
			// subclass constructor body; the overrides shown use only _archiveEvent, which is
			// already assigned above.
			_thread = new ThreadedTask(t => { StartInternal(); }, null, Name, true);
		}

		public virtual string Name
		{
			get { return string.Format("RecordingJobThread for ChannelGuid: {0}", _archiveEvent.ChannelGuid); }
		}

		protected abstract void StartInternal();

		public void StartAsync()
		{
			_thread.Start();
		}

		public void StartSync()
		{
			StartInternal();
		}

		public void Stop()
		{
			_thread.Stop();
		}
	}
}
