/*
 * Keeps, for each registered request filter, the tasks that matched it. Requests are added and
 * removed under an outer reader-writer lock. Each request owns an Item with its own lock, so tasks
 * are changed under the outer read lock plus that item's write lock. Readers always receive copied
 * lists. AddRequestableTasks offers each incoming task to every registered request and stores it
 * wherever IsRequestMatched holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskClient.Core.Tasks
{
	public class RequestedTaskCollection
	{
		/// <summary>
		/// Keyed by BpRequestData, so its equality decides whether two requests share one entry.
		/// </summary>
		private readonly Dictionary<BpRequestData, Item> _data = new Dictionary<BpRequestData, Item>();
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		private class Item
		{
			private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
			private readonly Dictionary<Guid, BizTask> _tasks = new Dictionary<Guid, BizTask>();

			public void AddTask(BizTask task)
			{
				using (ReaderWriterLockService.GetWriter(_lock))
				{
					// Assigning through the indexer replaces an earlier version of the same task
					// id.
					_tasks[task.Id] = task;
				}
			}

			public void RemoveTask(Guid taskId)
			{
				using (ReaderWriterLockService.GetWriter(_lock))
				{
					_tasks.Remove(taskId);
				}
			}

			public void RemoveCompletedTasks()
			{
				using (ReaderWriterLockService.GetWriter(_lock))
				{
					// Ids are collected into a list first, because the dictionary cannot be
					// modified while it is being enumerated.
					var completedTasksIds = _tasks.Values.Where(bp => bp.Status == BpStatus.Completed).Select(bp => bp.Id).ToList();
					foreach (var id in completedTasksIds)
					{
						_tasks.Remove(id);
					}
				}
			}

			public List<BizTask> GetList()
			{
				var result = new List<BizTask>();
				using (ReaderWriterLockService.GetReader(_lock))
				{
					result.AddRange(_tasks.Values);
				}
				return result;
			}
		}

		public void AddRequest(BpRequestData rd)
		{
			using (ReaderWriterLockService.GetWriter(_lock))
			{
				// Add throws when an equal request is already registered.
				_data.Add(rd, new Item());
			}
		}

		public void RemoveRequest(BpRequestData rd)
		{
			using (ReaderWriterLockService.GetWriter(_lock))
			{
				_data.Remove(rd);
			}
		}

		public List<BpRequestData> GetRequestDataList()
		{
			var list = new List<BpRequestData>();
			using (ReaderWriterLockService.GetReader(_lock))
			{
				list.AddRange(_data.Keys);
			}
			return list;
		}

		public void AddRequestableTasks(List<BizTask> list)
		{
			// The read lock is taken once per task, so a request added partway through only
			// receives the later tasks.
			foreach (var bp in list)
			{
				using (ReaderWriterLockService.GetReader(_lock))
				{
					foreach (var pair in _data)
					{
						if (bp.IsRequestMatched(pair.Key))
						{
							pair.Value.AddTask(bp);
						}
					}
				}
			}
		}

		public List<BizTask> GetTasksByRequest(BpRequestData rd)
		{
			Item item;
			using (ReaderWriterLockService.GetReader(_lock))
			{
				if (!_data.TryGetValue(rd, out item))
				{
					// Null means the request is not registered, as distinct from an empty list for
					// a request with no tasks yet.
					return null;
				}
			}
			// The item's list is read after the outer lock is released, so a concurrent
			// RemoveRequest still lets this call return the item's tasks.
			return item.GetList();
		}

		public void RemoveTaskForRequest(BpRequestData rd, Guid taskId)
		{
			// A read lock is enough here, because only the item changes, and that happens under
			// the item's own write lock.
			using (ReaderWriterLockService.GetReader(_lock))
			{
				Item item;
				if (_data.TryGetValue(rd, out item))
				{
					item.RemoveTask(taskId);
				}
			}
		}

		public void RemoveCompletedTasksForRequest(BpRequestData rd)
		{
			Item item;
			using (ReaderWriterLockService.GetReader(_lock))
			{
				if (_data.TryGetValue(rd, out item))
				{
					item.RemoveCompletedTasks();
				}
			}
		}
	}
}
