using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
	/// <summary>
	/// Singleton class whose functionality is to collect data about tasks.
	/// It provides the methods to acquire atomically an ordered list of tasks executed in the satellite.
	/// Completed tasks are kept newest first.
	/// It has two collections of tasks, the completed ones where tasks are added when they are finished, and
	/// other collection where current running tasks are collected by the recurrentTask mechanism.
	/// It provides public methods to start and stop the collection, to add completed tasks and to get
	/// the latest tasks atomically.
	/// </summary>
	public class SatTaskStatusHolder
	{
		/// <summary>
		/// Default collection period in ms. Configuration can override it only with a value from 50
		/// to 2000.
		/// </summary>
		private const int COLLECT_STATUS_INTERVAL = 250;
		/// <summary>
		/// Default cleanup period in ms (10 minutes). Configuration can override it only with a
		/// value from 60000 to 3600000.
		/// </summary>
		private const int CLEANUP_INTERVAL = 600000;

		/// <summary>
		/// Built by the static initializer, so the configuration is read once, on first use of the
		/// class.
		/// </summary>
		public static readonly SatTaskStatusHolder Instance = new SatTaskStatusHolder();
		private SatelliteTaskDispatcher _dispatcher = null;

		//Threading:
		private readonly RecurrentTask _collectStatusTask;
		private readonly RecurrentTask _cleanUpMemoryTask;
		private bool _isStarted = false;

		/// <summary>
		/// _lock guards the collections read by GetLatestTasks. _updateDataLock serializes the
		/// writers (collection and completion) so that a snapshot cannot overwrite a completion
		/// made while it was being built.
		/// </summary>
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
		private readonly object _updateDataLock = new object();

		// Collections and variables inside the lock: 
		private Dictionary<Guid, TaskExecutionData> _monitoredTasks 		 		= new Dictionary<Guid, TaskExecutionData>();
		private Dictionary<Guid, TaskExecutionData> _requestableTasks 				= new Dictionary<Guid, TaskExecutionData>();
		private SatTaskStatusCollection	   			_executingTasks					= new SatTaskStatusCollection();
		private readonly SatExecutedTaskStatusCollection _completedTasks			= new SatExecutedTaskStatusCollection();
		private int 								_executingTaskCount;

		/// <summary>
		/// Timers are created here but do not run until Start supplies the dispatcher they need.
		/// </summary>
		private SatTaskStatusHolder()
		{
			int collectInterval = COLLECT_STATUS_INTERVAL;
			int cleanupInterval = CLEANUP_INTERVAL;
			SatelliteConfigurationSection config = SatelliteConfigurationSection.GetSection() as SatelliteConfigurationSection;

			if (config != null && config.TaskStatusHolder != null && config.TaskStatusHolder.CollectInterval >= 50 && config.TaskStatusHolder.CollectInterval <= 2000) {
				collectInterval = config.TaskStatusHolder.CollectInterval;
			}

			if (config != null && config.TaskStatusHolder != null && config.TaskStatusHolder.CleanUpMemoryInterval >= 60000 && config.TaskStatusHolder.CleanUpMemoryInterval <= 3600000) {
				cleanupInterval = config.TaskStatusHolder.CleanUpMemoryInterval;
			}

			_collectStatusTask = new RecurrentTask(collectInterval, this.CollectTasks, "TaskStatusHolder executing processes collector", false);
			_cleanUpMemoryTask = new RecurrentTask(cleanupInterval, this.RemoveOldTasksFromMemory, "TaskStatusHolder clean up memory", true);
		}

		/// <summary>
		/// Must run before the first collection tick, because CollectTasks reads _dispatcher
		/// without a null check.
		/// </summary>
		public void Start(SatelliteTaskDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
			_collectStatusTask.Start();
			_cleanUpMemoryTask.Start();
			_isStarted = true;
		}

		public void Stop()
		{
			if (_isStarted)
			{
				_collectStatusTask.Stop();
				_cleanUpMemoryTask.Stop();
			}
			_isStarted = false;
		}

		/// <summary>
		/// Collects all task containing having logging != NoLog or having monitored tasks.
		/// It also collects all the requestable tasks, adding them to lookup dictionary and setting its status on TaskExecutionData.
		/// </summary>
		private void CollectTasks()
		{
			Stopwatch sw = Stopwatch.StartNew();
			int collectedTasksCount = 0;

			Dictionary<Guid, TaskExecutionData> monitored = new Dictionary<Guid, TaskExecutionData>();
			Dictionary<Guid, TaskExecutionData> requestable = new Dictionary<Guid, TaskExecutionData>();
			SatTaskStatusCollection executing = new SatTaskStatusCollection();

			int tasksCount;
			// Collection and completion both take this lock, so a task completed during the scan
			// cannot be put back into the executing set by a stale snapshot.
			lock (_updateDataLock)
			{
				tasksCount = _dispatcher.GetExecutingTaskCount();
				// Iterate over all executing tasks:
				foreach (ExecutingTaskData executingData in _dispatcher.GetAskableExecutingTask()) {

					// One TaskExecutionData object is shared by all three dictionaries for a task
					// that qualifies for more than one.
					TaskExecutionData exeData = new TaskExecutionData(executingData.Task);

					if (executingData.TrackMode.HasTrackOrLog()) {
						executing.AddTask(exeData);
						++collectedTasksCount;
					}

					if (executingData.IsMonitored) {
						monitored.Add(executingData.Task.Id, exeData);
					}

					if (executingData.IsRequestable) {
						requestable.Add(executingData.Task.Id, exeData);
					}                    
				}

				// The new collections are built outside the writer lock and swapped in by
				// reference, so readers are blocked only for the assignments.
				using (var writer =  ReaderWriterLockService.GetWriter(_lock))
				{
					_executingTaskCount = tasksCount;
					_executingTasks = executing;
					_monitoredTasks = monitored;
					_requestableTasks = requestable;
				}
			}
			int monitoredCount = monitored.Count;

			sw.Stop();
		}

		/// <summary>
		/// Add the task specified to the memory tasks list, preserving the order.
		/// </summary>
		/// <param name="completedTask">Task status data to add.</param>
		public void AddToCompleted(BizTask completedTask)
		{
			AddToCompletedCollection(completedTask);
		}

		/// <summary>
		/// Adds a task to the collections that holds the executed tasks.
		/// </summary>
		private TaskExecutionData AddToCompletedCollection(BizTask completedTask)
		{
			TaskExecutionData ted;

			// Held for the whole completion so that this step and CollectTasks never interleave.
			lock (_updateDataLock)
			{
				// The status is set on the caller's task before cloning, so the stored copy
				// carries Completed.
				completedTask.Status = BpStatus.Completed;

				//Serialize task before entering in mutex, so that it is already done when saving to memory
				BizTask cloned = completedTask.Clone(BpCloneContext.Persistence);
				TaskStatusData data = TaskStatusData.CreateForComplete(cloned);

				// Removed from the dispatcher's root tasks before the writer lock is taken, so the
				// next collection pass no longer sees the task.
				_dispatcher.RemoveTaskFromRootCollection(cloned.Id);

				using (var writer = ReaderWriterLockService.GetWriter(_lock))
				{
					ted = _completedTasks.AddTask(data);
					// The entry added above has the same TaskId, so it serves as the key for
					// removing the task from the executing set.
					_executingTasks.RemoveTask(ted);
					// Removed only from the monitored tasks; the task stays in _requestableTasks
					// until the next collection pass replaces that dictionary.
					_monitoredTasks.Remove(completedTask.Id);
				}
			}
			return ted;
		}

		/// <summary>
		/// Adds the task specified to the collection ot completed tasks.
		/// </summary>
		/// <param name="completedTask">Completed task to add.</param>
		private TaskExecutionData AddToCompletedInternal(TaskStatusData completedTask)
		{
			return _completedTasks.AddTask(completedTask);
		}

		/// <summary>
		/// Returns information about tasks in SatTaskStatusHolder.Result, more explicitely, the current request datetime in server (UTC time),
		/// latest serialized bizTasks from server (executing, completed or just monitored, requestable tasks),
		/// and the total running tasks executing in server.
		/// </summary>
		/// <param name="limit">Last CC request limit lower than current server time.</param>
		/// <param name="awaitedTasks">Tasks collection that will not be filtered by memory cleaning and
		/// that otherwise would be cleaned up and not sent back to CC.</param>
		/// <returns>SatTaskStatusHolder Result object with the information of the bizTasks described above.</returns>
		public Result GetLatestTasks(DateTime limit, HashSet<Guid> awaitedTasks)
		{
			Dictionary<Guid, byte[]> resultTasks = new Dictionary<Guid, byte[]>();
			int executingTaskCount;
			DateTime requestTime;
			using (var reader = ReaderWriterLockService.GetReader(_lock))
			{
				// Monitored tasks are added first and win when a task also appears among the
				// requestable or executing ones.
				foreach (var monitoredData in _monitoredTasks.Values)
				{
					resultTasks.Add(monitoredData.TaskId, monitoredData.SerializedTask);
				}

				foreach (var requestableData in _requestableTasks.Values)
				{
					if (!resultTasks.ContainsKey(requestableData.TaskId)) {
						resultTasks.Add(requestableData.TaskId, requestableData.SerializedTask);
					}
				}

				foreach (var executingData in _executingTasks.Tasks.Values)
				{
					if (!resultTasks.ContainsKey(executingData.TaskId))
					{
						resultTasks.Add(executingData.TaskId, executingData.SerializedTask);
					}
				}

				for (var node = _completedTasks.Tasks.First; node != null; node = node.Next) {
					// The list is newest first, so the first entry older than the limit ends the
					// scan. An entry that equals the limit is still sent.
					if ((node.Value.CompleteTime < limit) ) { break; }
					if (node.Value.TrackMode.HasTrackOrLog() || awaitedTasks.Contains(node.Value.TaskId)) {
						// The indexer overwrites, so a task that is both completed and still in
						// the live snapshot is sent in its completed form.
						resultTasks[node.Value.TaskId] = node.Value.SerializedTask;
					}
				}

				// Taken inside the read lock, so no completion can slip in between the scan and
				// the time it returns. That time becomes the caller's next limit.
				requestTime = DateTime.UtcNow;
				executingTaskCount = _executingTaskCount;
			}

			return new Result(requestTime, new List<byte[]>(resultTasks.Values), executingTaskCount);
		}

		/// <summary>
		/// Removes from memory the completed tasks finished before the previous clean up iteration.
		/// </summary>
		private void RemoveOldTasksFromMemory()
		{
			DateTime RemoveDate;
			using (var writer = ReaderWriterLockService.GetWriter(_lock))
			{
				// The cutoff is the previous tick, so an entry stays in memory for at least one
				// full cleanup interval. For example, with 10 minutes, a task completed at 12:05
				// survives the run at 12:10 and goes at 12:20.
				RemoveDate = _cleanUpMemoryTask.GetPreviousIterationTime();
				
				_completedTasks.RemoveFromMemoryTime = RemoveDate;

				// Entries are trimmed from the tail, where the oldest ones are, and trimming stops
				// at the first entry that is still recent enough.
				while (_completedTasks.Tasks.Last != null && _completedTasks.Tasks.Last.Value.CompleteTime < RemoveDate)
                {
                    _completedTasks.Tasks.RemoveLast();
                }
			}
		}

		public struct Result
		{
			public DateTime NextRequestLimit;
			public List<byte[]> TaskList;
			public int ExecutingTaskCount;

			public Result(DateTime nextRequestLimit, List<byte[]> taskList, int executingTaskCount)
			{
				this.NextRequestLimit = nextRequestLimit;
				this.TaskList = taskList;
				this.ExecutingTaskCount = executingTaskCount;
			}
		}
	}
}
