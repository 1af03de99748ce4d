/*
 * Caches, per server node, the latest tasks reported by the tracking poll, and keeps request
 * filters whose matching tasks callers can read. UpdateCache decodes a node's serialized tasks,
 * wakes the senders of completed tasks and forwards tracked tasks to the client dispatcher. It
 * then swaps in the node's task dictionary and time mark under a write lock, pushes the tasks to
 * TrackedTaskStatusCache, and offers requestable tasks to RequestedTaskCollection. Callers
 * register a filter with RequestTask and drop it by disposing the returned cookie. Start must set
 * the dispatcher before tracked tasks arrive; otherwise each such task throws inside the loop and
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;

namespace GARVOLIX.TaskClient.Core.Tasks
{
	using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;

	public class TaskStatusCache : IEventConsumer
	{
		public static readonly TaskStatusCache Instance = new TaskStatusCache();

		/// <summary>
		/// Guards _tasks and _serverTimeMarks.
		/// </summary>
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		public class BpRequestCookie : IDisposable
		{
			private BpRequestData _requestData;
			public BpRequestData RequestData
			{
				get { return _requestData; }
			}
			public BpRequestCookie(BpRequestData rd)
			{
				_requestData = rd;
			}

			public void Dispose()
			{
				// Unregisters the request, which discards its matched tasks. RequestData reads
				// null afterwards.
				TaskStatusCache.Instance.RemoveRequestedTask(_requestData);
				_requestData = null;
			}
		}

		public BpRequestCookie RequestTask(BpRequestData rd)
		{
			// A null filter registers nothing and returns no cookie.
			if (rd == null)
				return null;
			var cookie = new BpRequestCookie(rd);
			// Throws if an equal request is already registered.
			_requestedTasks.AddRequest(rd);
			return cookie;
		}

		private void RemoveRequestedTask(BpRequestData rd)
		{
			_requestedTasks.RemoveRequest(rd);
		}

		public BpRequestDataBag GetRequestDataBag()
		{
			var list = _requestedTasks.GetRequestDataList();
			if (list.Count > 0)
			{
				return new BpRequestDataBag(list);
			}
			// Returns null rather than an empty bag when nothing is requested; this value goes
			// into the tracking message.
			return null;
		}

		public List<BizTask> GetTasksByRequest(BpRequestData rd)
		{
			return _requestedTasks.GetTasksByRequest(rd);
		}

		public T GetFirstTaskByRequest<T>(BpRequestData data) where T : BizTask
		{
			var tasks = GetTasksByRequest(data);
			if (tasks == null)
			{
				return null;
			}
			foreach (var task in tasks)
			{
				// Tasks come in the order of the request's internal dictionary, so with several
				// matches of type T the one picked is not guaranteed.
				var res = task as T;
				if (res != null)
				{
					return res;
				}
			}
			return null;
		}

		public void RemoveTaskForRequest(BpRequestData data, Guid taskId)
		{
			_requestedTasks.RemoveTaskForRequest(data, taskId);
		}

		public void RemoveCompletedTasksForRequest(BpRequestData data)
		{
			_requestedTasks.RemoveCompletedTasksForRequest(data);
		}

		private readonly Dictionary<string, Dictionary<Guid, BizTask>> _tasks = new Dictionary<string, Dictionary<Guid, BizTask>>();
		private readonly Dictionary<string, DateTime> _serverTimeMarks = new Dictionary<string, DateTime>();

		/// <summary>
		/// Starts true and is cleared once, after the first tracking reply; a single flag is shared
		/// by all nodes.
		/// </summary>
		private bool _noMessagesHasBeenSent = true;

		/// <summary>
		/// Per node, the newest removal time seen so far. A batch of removed ids is announced only
		/// when the server's time moves forward.
		/// </summary>
		private readonly Dictionary<string, DateTime> _removeTaskLastTime = new Dictionary<string, DateTime>();

		private readonly RequestedTaskCollection _requestedTasks = new RequestedTaskCollection();

		ClientTaskDispatcher _dispatcher = null;

		TaskStatusCache()
		{
			EventProducer.Instance.Subscribe(this);
		}

		public void Start(ClientTaskDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		public void UpdateCache(
			string nodeName,
			List<byte[]> serializedTasks,
			DateTime serverTimeMark,
			List<Guid> removedTasksGuids,
			DateTime removedTasksLastTime)
		{
			// Built fresh on each call and swapped in whole, so a task missing from this reply
			// disappears from the node's cache.
			Dictionary<Guid, BizTask> updatedData = new Dictionary<Guid, BizTask>(serializedTasks.Count);
			List<BizTask> requestableTasks = new List<BizTask>();

			DateTime lastTime;

			// Example: with a stored time T, a reply stamped T+5s raises the event and stores
			// T+5s, while another reply stamped T raises nothing. A node seen for the first time
			// always raises it.
			if (_removeTaskLastTime.TryGetValue(nodeName, out lastTime))
			{
				if (removedTasksLastTime > lastTime)
				{
					_removeTaskLastTime[nodeName] = removedTasksLastTime;
					RaiseTasksRemovedFromDb(removedTasksGuids);
				}
			}
			else
			{
				_removeTaskLastTime.Add(nodeName, removedTasksLastTime);
				RaiseTasksRemovedFromDb(removedTasksGuids);
			}

			foreach (var serializedTask in serializedTasks)
			{
				try
				{
					var bpTask = TaskSerializer.GetTaskFromByteArray(serializedTask);

					// A completed task wakes its waiting sender; otherwise a tracked task
					// gets a status update. Requestability is checked either way.
					if (bpTask.Status == BpStatus.Completed)
					{
						NonImmediateTaskSender.Instance.TaskCompleted(bpTask);
					}
					else if (bpTask.TrackMode.HasTrack())
					{
						_dispatcher.TryUpdateNonImmediateTaskStatus(bpTask);
					}
					if (bpTask.IsRequestable)
					{
						requestableTasks.Add(bpTask);
					}

					// Add throws on a duplicate id within one reply; the catch then skips that
					// copy, after its completion or status update has already run.
					updatedData.Add(bpTask.Id, bpTask);
				}
				catch
				{
					//Не удалось принять задачу, которую вернул сервер.
					continue;
				}
			}

			using (ReaderWriterLockService.GetWriter(_lock))
			{
				if (_tasks.ContainsKey(nodeName))
					_tasks[nodeName] = updatedData;
				else
					_tasks.Add(nodeName, updatedData);

				// Called inside the write lock, so the tracked-status cache receives exactly the
				// set just stored.
				TrackedTaskStatusCache.Instance.SetTasks(nodeName, updatedData.Values);

				if (_serverTimeMarks.ContainsKey(nodeName))
					_serverTimeMarks[nodeName] = serverTimeMark;
				else
					_serverTimeMarks.Add(nodeName, serverTimeMark);
			}

			// Runs outside the lock; each requestable task goes to every registered request it
			// matches.
			_requestedTasks.AddRequestableTasks(requestableTasks);
		}

		/// <summary>
		/// Возвращает полный кэш задач
		/// </summary>
		/// <returns>Идентификатор задачи и задача</returns>
		public Dictionary<string, Dictionary<Guid, BizTask>> GetCache()
		{
			// A copy of the node map is returned, so callers can enumerate it after the read lock
			// is released; each node's dictionary is replaced wholesale rather than modified.
			using (ReaderWriterLockService.GetReader(_lock))
				return new Dictionary<string, Dictionary<Guid, BizTask>>(_tasks);
		}

		/// <summary>
		/// Получим закешированную информацию о статусе задачи
		/// </summary>
		/// <param name="taskId">идентификатор задачи</param>
		/// <returns>Информация по задаче</returns>
		public BizTask GetTaskStatus(Guid taskId)
		{
			BizTask task;
			using (ReaderWriterLockService.GetReader(_lock))
				foreach (var nodeTasks in _tasks.Values)
				{
					// Nodes are searched in dictionary order, and the first node that holds the id
					// wins.
					nodeTasks.TryGetValue(taskId, out task);

					if (task != null)
					{
						return task;
					}
				}
			return null;
		}

		/// <summary>
		/// Время полученных событий с сервера
		/// </summary>
		/// <returns>Время полученных событий с сервера</returns>
		public DateTime GetServerTimeMark(string nodeName)
		{
			using (ReaderWriterLockService.GetReader(_lock))
			{
				if (_serverTimeMarks.ContainsKey(nodeName))
				{
					return _serverTimeMarks[nodeName];
				}
				// MinValue for a node that has no reply yet, or one whose data was removed when it
				// went inactive.
				return DateTime.MinValue;
			}
		}

		public bool NoMessagesHasBeenSent
		{
			get { return _noMessagesHasBeenSent; }
		}

		public void ResetNoMessagesHasBeenSent()
		{
			_noMessagesHasBeenSent = false;
		}

		public bool Exists<T>(Func<T, bool> func) where T : BizTask
		{
			// Works on the GetCache copy; a null func matches any task of type T.
			var tasks = GetCache();
			foreach (var taskByNode in tasks.Values)
			{
				foreach (var taskData in taskByNode.Values)
				{
					var task = taskData as T;

					if (task != null)
					{
						if (func == null || func(task))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		#region Событие в случае если список догнал сервер

		public class TasksRemovedFromDbEventArgs : EventArgs
		{
			List<Guid> _removedTasks;
			public TasksRemovedFromDbEventArgs(List<Guid> removedTasks)
			{
				RemovedTasks = removedTasks;
			}

			public List<Guid> RemovedTasks
			{
				get { return _removedTasks; }
				private set { _removedTasks = value; }
			}
		}

		public event EventHandler<TasksRemovedFromDbEventArgs> TasksRemovedFromDb;

		private void RaiseTasksRemovedFromDb(List<Guid> removedTasks)
		{
			// Copied to a local, so an unsubscribe between the null check and the call cannot
			// leave a null delegate.
			var method = TasksRemovedFromDb;
			if (method != null)
			{
				method(
					this,
					new TasksRemovedFromDbEventArgs(removedTasks));
			}
		}

		public void ConsumeEvent(EventDataBase eventData)
		{
			eventData.Consume<NodeStateChanged>(ServerNodeChanged, false);
		}

		void ServerNodeChanged(NodeStateChanged eventData)
		{
			if (!eventData.IsActive)
			{
				// Only deactivation clears data; a node that returns gets time mark MinValue on
				// its next request.
				RemoveCacheForServer(eventData.ServerId);
			}
		}

		private void RemoveCacheForServer(string serverId)
		{
			using (ReaderWriterLockService.GetWriter(_lock))
			{
				// _removeTaskLastTime is kept, so removals already announced for this node are not
				// raised again.
				_tasks.Remove(serverId);
				_serverTimeMarks.Remove(serverId);
			}
		}
		#endregion

		public void Clear()
		{
			using (ReaderWriterLockService.GetWriter(_lock))
			{
				// Registered requests, removal times and the first-message flag are left
				// untouched.
				_tasks.Clear();
				_serverTimeMarks.Clear();
			}
		}
	}
}
