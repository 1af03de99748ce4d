using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskClient.Core.Tasks
{
	/// <summary>
	/// Last known status of the tracked tasks the servers reported. Unlike <see cref="TaskStatusCache"/>,
	/// whose node lists are replaced by every reply, a task stays here after the server stops
	/// reporting it, until <see cref="CleanUp"/> or the server's removal of it from its database.
	/// The tasks of one poll are collected first and become visible together once the poll ends.
	/// </summary>
	public class TrackedTaskStatusCache
	{
		public static readonly TrackedTaskStatusCache Instance = new TrackedTaskStatusCache();

		private readonly object _lock = new object();

		private readonly Dictionary<Guid, BizTask> _tasks = new Dictionary<Guid, BizTask>();

		private Dictionary<Guid, BizTask> _collected;

		TrackedTaskStatusCache()
		{
		}

		public void Start(ClientTaskDispatcher dispatcher)
		{
			lock (_lock)
			{
				_tasks.Clear();
				_collected = null;
			}
			TaskStatusCache.Instance.TasksRemovedFromDb -= OnTasksRemovedFromDb;
			TaskStatusCache.Instance.TasksRemovedFromDb += OnTasksRemovedFromDb;
		}

		/// <summary>
		/// Begins a poll: the tasks set until <see cref="UpdateCache"/> are kept apart.
		/// </summary>
		public void StartCollectingTrackedTaskStatus()
		{
			lock (_lock)
			{
				_collected = new Dictionary<Guid, BizTask>();
			}
		}

		/// <summary>
		/// Takes the tracked tasks of a node's reply. Outside a poll they apply at once.
		/// </summary>
		public void SetTasks(string nodeName, IEnumerable<BizTask> tasks)
		{
			lock (_lock)
			{
				var target = _collected ?? _tasks;
				foreach (var task in tasks.Where(t => t.TrackMode.HasTrack()))
				{
					target[task.Id] = task;
				}
			}
		}

		/// <summary>
		/// Ends a poll: the collected statuses replace the ones held so far.
		/// </summary>
		public void UpdateCache()
		{
			lock (_lock)
			{
				if (_collected == null)
					return;

				foreach (var pair in _collected)
				{
					_tasks[pair.Key] = pair.Value;
				}
				_collected = null;
			}
		}

		public BizTask GetTask(Guid taskId)
		{
			lock (_lock)
			{
				BizTask task;
				return _tasks.TryGetValue(taskId, out task) ? task : null;
			}
		}

		public void CleanUp(Guid taskId)
		{
			lock (_lock)
			{
				_tasks.Remove(taskId);
				if (_collected != null)
					_collected.Remove(taskId);
			}
		}

		private void OnTasksRemovedFromDb(object sender, TaskStatusCache.TasksRemovedFromDbEventArgs e)
		{
			if (e.RemovedTasks == null)
				return;

			foreach (var taskId in e.RemovedTasks)
			{
				CleanUp(taskId);
			}
		}
	}
}
