using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks.Queue
{
	/// <summary>
	/// Класс, описывающий задачу, поставленную в очередь
	/// </summary>
	public class TaskInQueueMetadata : IDisposable
	{
		/// <summary>
		/// Token, через который осуществляется отмена задачи
		/// </summary>
		private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

		private readonly object _stateLock = new object();

		private readonly ServerTaskMetadata _sm;
		private readonly Action<CancellationToken> _action;
		public TaskPriority Priority;
		public TaskState State { get; private set; }
		public Guid Id { get; private set; }
		public DateTime AddedDate { get; private set; }
		public ServerTaskMetadata Sm
		{
			get { return _sm; }
		}

		public QueueClientServerBizTask Task
		{
			get
			{
				return (QueueClientServerBizTask) _sm.Task;
			}
		}


		/// <summary>
		/// The id is taken from sm.Task.Id, so sm and its Task must not be null. Every new instance
		/// starts in NonStarted.
		/// </summary>
		public TaskInQueueMetadata(ServerTaskMetadata sm, Action<CancellationToken> action, DateTime addedDate, TaskPriority priority = TaskPriority.High)
		{
			Id = sm.Task.Id;
			_sm = sm;
			_action = action;
			Priority = priority;
			State = TaskState.NonStarted;
			AddedDate = addedDate;
		}

		/// <summary>
		/// Подготовка к запуску задачи
		/// </summary>
		public void PrepareStart()
		{
			// Only a NonStarted task moves to PrepareStart. Repeat calls, or calls after Start,
			// leave the state as it is.
			if (State != TaskState.NonStarted)
				return;
			State = TaskState.PrepareStart;
		}

		/// <summary>
		/// Запуск задачи
		/// </summary>
		public void Start()
		{
			try
			{
				// The state is not checked here. The action runs on the calling thread, so this
				// call blocks until the action returns.
				lock (_stateLock)
					State = TaskState.Started;
				//блокирующий поток выполнения
				_action(_tokenSource.Token);
				lock (_stateLock)
				{
					if (State != TaskState.Aborted)
						State = TaskState.Executed;
				}

			}
			catch (Exception)
			{
				// Any exception from the action marks the task ExecutedWithError, unless it was aborted,
				// and is rethrown to the caller.
				lock (_stateLock)
				{
					if (State != TaskState.Aborted)
						State = TaskState.ExecutedWithError;
				}
				throw;
			}
		}

		public void Stop()
		{
			// Only a running task is stopped. Stopping only signals the token, so the action must
			// watch it to end early.
			lock (_stateLock)
			{
				if (State != TaskState.Started)
					return;

				State = TaskState.Aborted;
			}
			if (!_tokenSource.IsCancellationRequested)
			{
				_tokenSource.Cancel();
			}
		}

		public void Dispose()
		{
			// A running task gets its cancel signal before the token source is disposed.
			Stop();

			if (_tokenSource != null)
				_tokenSource.Dispose();
		}
	}
}
