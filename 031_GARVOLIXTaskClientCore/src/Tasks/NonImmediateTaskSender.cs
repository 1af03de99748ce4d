/*
 * Lets a caller send a task to a server and block until the completed version of the task comes
 * back through polling, or until all waits are failed. SendTaskToServer registers a WaitItem under
 * the task id, starts the task and waits on the item's event. TaskCompleted, called by
 * TaskStatusCache for each completed task it reads, removes the item and hands over the task.
 * FailAllAwaitedTasks wakes every waiter with its original task marked failed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;

namespace GARVOLIX.TaskClient.Core.Tasks
{
	public class NonImmediateTaskSender
	{
		public static NonImmediateTaskSender Instance = new NonImmediateTaskSender();

		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		private readonly Dictionary<Guid, WaitItem> _waitItems = new Dictionary<Guid, WaitItem>();

		private NonImmediateTaskSender()
		{

		}

		public void TaskCompleted(BizTask task)
		{
			WaitItem waitItem = null;
			lock (_lock)
			{
				if (_waitItems.TryGetValue(task.Id, out waitItem))
				{
					_waitItems.Remove(task.Id);
				}
			}
			if (waitItem != null)
			{
				waitItem.Complete(task);
			}

		}

		private WaitItem AcquireWaitItem(BizTask task)
		{
			WaitItem item = new WaitItem(task);

			lock (_lock)
			{
				// Dictionary.Add throws if a task with the same id is already being awaited.
				_waitItems.Add(task.Id, item);
			}

			return item;
		}

		private void RemoveWaitItemFromCollection(Guid taskGuid)
		{
			lock (_lock)
			{
				_waitItems.Remove(taskGuid);
			}
		}

		public BizTask SendTaskToServer(ServerMetadata sm, BizTask task)
		{
			// For an inactive server, the task is returned unchanged and is never started.
			if (!sm.IsActive)
			{
				return task;
			}

			using (var waitItem = AcquireWaitItem(task))
			{
				ProcessManager.GetProcessDispatcher(sm).StartTask(task);

				// Blocks with no timeout. Disposing the item afterwards removes its id from the
				// map if neither completion nor failure has already done so.
				return waitItem.Wait();
			}
		}

		public List<Guid> GetAwaitedTasks()
		{
			lock (_lock)
			{
				return new List<Guid>(_waitItems.Keys);
			}
		}

		public void FailAllAwaitedTasks(Exception ex)
		{
			List<WaitItem> allItems = null;
			lock (_lock)
			{
				allItems = new List<WaitItem>(_waitItems.Values);
				// Items are taken out under the lock but failed outside it, so waiters are woken
				// without the lock being held.
				_waitItems.Clear();
			}

			foreach (var w in allItems)
			{
				w.Fail(ex);
			}
		}

		class WaitItem : IDisposable
		{
			readonly ManualResetEventSlim _waitEvent;
			readonly BizTask _initialTask;
			BizTask _completedTask;

			public WaitItem(BizTask initialTask)
			{
				_initialTask = initialTask;
				_waitEvent = new ManualResetEventSlim(false);
			}

			public BizTask Wait()
			{
				_waitEvent.Wait();
				return _completedTask;
			}


			public void Complete(BizTask task)
			{
				_completedTask = task;
				_waitEvent.Set();
			}

			public void Fail(Exception ex)
			{
				// On failure the caller receives its original task object, with its Result marked
				// failed.
				_completedTask = _initialTask;
				_completedTask.Result.SetFailed(ex);
				_waitEvent.Set();
			}

			void IDisposable.Dispose()
			{
				// Sets the event before disposing it and then drops the id. This also covers the
				// case where StartTask throws before Wait is ever reached.
				_waitEvent.Set();
				_waitEvent.Dispose();
				NonImmediateTaskSender.Instance.RemoveWaitItemFromCollection(_initialTask.Id);
			}

		}
	}
}
