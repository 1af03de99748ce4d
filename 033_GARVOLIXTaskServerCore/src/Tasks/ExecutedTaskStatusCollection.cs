/*
 * Runs business tasks on the server and keeps per-user records of executed tasks.
 * ExecutedTaskStatusCollection groups completed task records by user login, newest first.
 * ServerTaskDispatcher registers each task with a metadata holder and pushes it onto a per-thread
 * current-task list. It then runs the handler's BeforeExecute, Execute and AfterExecute stages,
 * calls OnFinish, and unregisters the task. Tasks derived from QueueClientServerBizTask are saved
 * as waiting and handed to a queue pool, whose two callbacks do the finish work later.
 * MainServerTaskDispatcher sends root client-server tasks to a satellite when its resolver picks
 * one, and records finished root tasks in TaskStatusHolder when they must be tracked.
 */
namespace GARVOLIX.TaskServer.Core.Tasks
{
  using System;
	using System.Collections.Concurrent;
  using System.Collections.Generic;

  using GARVOLIX.MarshalObjects;
  using GARVOLIX.MarshalObjects.Exceptions;
  using GARVOLIX.MarshalObjects.Tasks;
  using GARVOLIX.MarshalObjects.Utils;

	public class ExecutedTaskStatusCollection
	{
		/// <summary>
		/// Keys compare ignoring case, so "Alice" and "alice" share one UserTasks entry.
		/// </summary>
		internal Dictionary<String, UserTasks> Tasks = new Dictionary<string, UserTasks>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Executed-task records for one user login, kept with the most recent record at the head
		/// of the list.
		/// </summary>
		public class UserTasks
		{
			public LinkedList<TaskExecutionData> Tasks = new LinkedList<TaskExecutionData>();

			/// <summary>
			/// Initialised to the UTC time this collection is created.
			/// </summary>
			public DateTime RemoveFromMemoryTime = DateTime.UtcNow;

			/// <summary>
			/// Builds the record from the status data's task and serialized task and stamps the
			/// completion time in UTC. AddFirst keeps the list ordered newest first, and the record
			/// is returned so the caller can keep filling it.
			/// </summary>
			public TaskExecutionData AddTask(TaskStatusData data)
			{
				TaskExecutionData taskExecutionData = null;

				taskExecutionData = new TaskExecutionData(data.Task, data.SerializedTask);

				taskExecutionData.CompleteTime = DateTime.UtcNow;
				Tasks.AddFirst(taskExecutionData);
				return taskExecutionData;
			}
		}


		/// <summary>
		/// Get-or-create lookup. A null, empty or whitespace login throws before the dictionary is
		/// touched, so no entry is ever keyed by a blank login. For example, "bob" adds a new entry
		/// and a later "BOB" returns that same entry.
		/// </summary>
		public UserTasks AcquireUserTaskCollection(String userLogin)
		{
			if (String.IsNullOrWhiteSpace(userLogin))
			{
				throw new InvalidOperationException();
			}

			UserTasks userTasks;
			if (!Tasks.TryGetValue(userLogin, out userTasks))
			{
				userTasks = new UserTasks();
				Tasks.Add(userLogin, userTasks);
			}
			return userTasks;
		}


		/// <summary>
		/// Files the record under the login from the task's context data, so a blank login throws
		/// from AcquireUserTaskCollection.
		/// </summary>
		public TaskExecutionData AddTask(TaskStatusData data)
		{
			var userLogin = data.Task.ContextData.UserLogin;
			return AcquireUserTaskCollection(userLogin).AddTask(data);
		}
	}


	public abstract class ServerTaskDispatcher : TaskDispatcher
	{
		public override bool IsServerSide
		{
			get { return true; }
		}

		#region Fields

		protected RootTaskCollection _rootTasks = new RootTaskCollection();
		/// <summary>
		/// Each thread gets its own list, which starts out null on every thread; AcquireTaskList
		/// creates it on first use.
		/// </summary>
		[ThreadStatic]
		protected static LinkedList<BizTask> _currentTasks;

		/// <summary>
		/// Holds metadata for tasks registered for execution. Entries are removed after a run,
		/// except for queued tasks, which FinishExecutedTaskInQueue removes.
		/// </summary>
		protected ServerTaskMetadataHolder _taskHolder = new ServerTaskMetadataHolder();
		protected readonly GARVOLIX.TaskServer.Core.Tasks.Queue.FixedQueueTaskPool _fixedQueueTaskPool;
		private bool _areMonitoredTasksEnabled = true;
		/// <summary>
		/// Guards writes to _areMonitoredTasksEnabled.
		/// </summary>
		private readonly System.Threading.ReaderWriterLockSlim _ampeLock = new System.Threading.ReaderWriterLockSlim();

		#endregion

		protected ServerTaskDispatcher()
		{
			// The pool is given the callbacks it calls when a queued task finishes normally or
			// with an exception.
			_fixedQueueTaskPool = new GARVOLIX.TaskServer.Core.Tasks.Queue.FixedQueueTaskPool(1, FinishExecutedTaskInQueue,
			  FinishErrorTaskInQueue);
		}

		protected IExecutedTaskRepository _executedTaskRepository;

		/// <summary>
		/// Starts the queue pool before the repository is stored and this dispatcher is registered
		/// with the client adapter, then starts the event holder and producer.
		/// </summary>
		public virtual void Start(IExecutedTaskRepository executedTaskRepository)
		{
			_fixedQueueTaskPool.Start();

			_executedTaskRepository = executedTaskRepository;
			TaskDispatcherClientAdapter.Instance.Intialize(this);

			GARVOLIX.TaskServer.Core.Tasks.Events.EventHolder.Instance.Start();
			GARVOLIX.Task.Core.Tasks.Events.EventProducer.Instance.Start();
		}

		/// <summary>
		/// Needed before every access, because a thread that has not touched the list yet sees
		/// null.
		/// </summary>
		protected static void AcquireTaskList()
		{
			if (_currentTasks == null)
			{
				_currentTasks = new LinkedList<BizTask>();
			}
		}

		public static T GetCurrentTask<T>() where T : BizTask
		{
			return GetCurrentTask() as T;
		}

		/// <summary>
		/// The head of the per-thread list is the most recently pushed task, which is the innermost
		/// one running on this thread. Returns null when nothing is running.
		/// </summary>
		public static BizTask GetCurrentTask()
		{
			AcquireTaskList();

      var taskNode = _currentTasks.First;
      if (taskNode != null)
      {
        return taskNode.Value;
      }
      return null;
		}

		/// <summary>
		/// Returns the current task if it is a T. Otherwise returns whatever the current task's
		/// GetParentOfType&lt;T&gt; gives, and null when no task is running.
		/// </summary>
		public static T FindInTaskList<T>() where T : BizTask
		{
			var task = GetCurrentTask();
			if (task == null)
			{
				return null;
			}
			var foundTask = task as T;
			if (foundTask != null)
				return foundTask;
			return task.GetParentOfType<T>();
		}

		/// <summary>
		/// Pushes onto the head so GetCurrentTask sees the newest task; each push is paired with a
		/// PopCurrentTask in ExecuteTaskInternal's finally.
		/// </summary>
		protected static void AddCurrentTask(BizTask task)
		{
			AcquireTaskList();
			_currentTasks.AddFirst(task);
		}

    /// <summary>
    /// An empty list is left as is, so an extra pop does not throw.
    /// </summary>
    protected static void PopCurrentTask()
    {
      AcquireTaskList();
      if (_currentTasks.Count > 0)
      {
        _currentTasks.RemoveFirst();
      }
    }

		/// <summary>
		/// Runs on the caller's thread and returns the task held by the metadata. The finally
		/// unregisters the task unless it is queued, because a queued task must stay registered
		/// until the pool's finish callback removes it.
		/// </summary>
		public override BizTask RunTask(BizTask task)
		{
			task.Node = TaskDispatcher.Instance.NodeInformation;

      try
      {
        var sm = _taskHolder.AddTask(task, false);
        ExecuteTaskInternal(sm);
        return sm.Task;
      }
      finally
      {
        if (!IsUseQueue(task))
        {
          _taskHolder.RemoveTask(task.Id);
        }
      }
		}

		/// <summary>
		/// Returns at once with the task id and the threaded task; the work runs in
		/// RunTaskAsyncBody on that thread, under the task's context data.
		/// </summary>
		public override BpExecuteState RunTaskAsync(BizTask bzTask)
		{
			bzTask.Node = TaskDispatcher.Instance.NodeInformation;

			var task = new ThreadedTask<BizTask>(t => RunTaskAsyncBody(bzTask, t), null, GetAsyncThreadName(bzTask), bzTask.ContextData);
			task.Start();

			return new BpExecuteState(bzTask.Id, task);
		}

    private BizTask RunTaskAsyncBody(BizTask bizTask, ThreadedTask<BizTask> task)
    {
      try
      {
        // Registered as asynchronous, and the metadata is linked to the threaded task running it.
        var sm = _taskHolder.AddTask(bizTask, true);
        sm.AsyncProcessTask = task;

        ExecuteTaskInternal(sm);
        return sm.Task;
      }
      finally
      {
        if (!IsUseQueue(bizTask))
        {
          _taskHolder.RemoveTask(bizTask.Id);
        }
      }
    }

		public virtual void StartTask(BizTask bizTask)
		{
      RunTaskAsync(bizTask);
		}

		public override int GetExecutingCount()
		{
			return _taskHolder.GetExecutingCount();
		}

		/// <summary>
		/// A node without a status store gives the task as it is executing here, or null.
		/// </summary>
		public override BizTask GetTaskStatus(Guid taskId)
		{
			return _taskHolder.GetTask(taskId);
		}

		public override ContextData GetContextData()
		{
			// Falls back to a context built from the machine name and fixed "admin" values when
			// the call has none.
			var cd = ContextDataHelper.GetCallContextData();
			if (cd == null)
			{
				cd = new CallContextData(Environment.MachineName, "admin", "admin");
			}
			return new ContextData((ContextData)cd);
		}

		public List<BizTask> GetAllTaskFromDatabase()
		{
			return TaskStatusHolder.Instance.GetAllTaskFromDatabase();
		}

		public virtual List<ExecutingTaskData> GetAskableExecutingTask()
		{
			return _rootTasks.GetClonedTasks();
		}

		public void RemoveTaskFromRootCollection(Guid taskId)
		{
			_rootTasks.RemoveRootTask(taskId);
		}

		/// <summary>
		/// If the local holder does not cancel the task, the abort is forwarded to every active
		/// satellite's process dispatcher. The queue pool is told to abort in every case, so a task
		/// still waiting in the queue is also covered.
		/// </summary>
		public override void AbortTask(Guid taskGuid)
		{
			if (!_taskHolder.CancelTask(taskGuid))
			{
				foreach (MultiNodes.Satellite.SatelliteMetadata sm in
				  MultiNodes.Satellite.SatelliteHolder.Instance.GetActiveSatellites().Values)
				{
					var processDispatcher = MultiNodes.ServerNodeManager.GetProcessDispatcher(sm);
					processDispatcher.AbortTask(taskGuid);
				}
			}
			_fixedQueueTaskPool.AbortTask(taskGuid);
		}

		/// <summary>
		/// The finally puts the id on the removed list even when the abort throws.
		/// </summary>
		public override void AbortAndRemoveTask(BizTask task)
		{
			try
			{
				AbortTask(task.Id);
			}
			finally
			{
				TaskStatusHolder.Instance.AddToRemovedList(task.Id);
			}
		}

		/// <summary>
		/// A null task is ignored. Otherwise the task is aborted, its state is reset, and it is
		/// started again asynchronously through StartTask.
		/// </summary>
		public override void RestartTask(BizTask task)
		{
			if (task == null)
			{
				return;
			}

			AbortTask(task.Id);
			task.ResetState();
			
			StartTask(task);
		}

		/// <summary>
		/// Same register, run and unregister sequence as RunTask; it registers the task as
		/// asynchronous only when a threaded task is passed.
		/// </summary>
		protected BizTask ExecuteTaskInternal(BizTask bizTask, ThreadedTask<BizTask> task = null)
		{
			try
			{
				var pm = _taskHolder.AddTask(bizTask, task != null);
				if (task != null)
				{
					pm.AsyncProcessTask = task;
				}

				ExecuteTaskInternal(pm);
				return pm.Task;
			}
			finally
			{
				if (!IsUseQueue(bizTask))
				{
					_taskHolder.RemoveTask(bizTask.Id);
				}
			}
		}

		protected void ExecuteTaskInternal(ServerTaskMetadata pm)
		{
			// A task without a handler is returned without being pushed, registered as root, or
			// finished.
			if (pm.Handler == null)
				return;

			bool queued = false;
			try
			{
				AddCurrentTask(pm.Task);
				if (pm.Task.IsRoot)
				{
					_rootTasks.AddRootTask(pm.Task);
				}

				if (IsUseQueue(pm.Task))
				{
					ExecuteInQueueStagesInternal(pm);
					queued = true;
				}
				else
				{
					ExecuteStagesInternal(pm);
				}
			}
			catch (Exception ex)
			{
				// With PopulateExceptions set, the exception propagates, but the finally below
				// still pops and finishes the task. A BizTaskBlockedException leaves the result
				// unchanged and still marks execution complete. Abort and cancellation mark the
				// task interrupted; any other exception marks it failed.
				if (pm.Task.PopulateExceptions)
				{
					throw;
				}
				if (!(ex is BizTaskBlockedException))
				{
					if (ex is System.Threading.ThreadAbortException ||
					  ex is OperationCanceledException)
					{
						pm.Task.Result.SetInterrupted(ex);
					}
					else
					{
						pm.Task.Result.SetFailed(ex);
					}
				}
				pm.Task.CompleteExecution = true;
			}
			finally
			{
				// Queued tasks skip OnFinish and root completion here; FinishExecutedTaskInQueue
				// does them when the queue pool reports the task finished or failed. The
				// current-task pop happens here for every task, on the thread that pushed it.
				if (queued)
				{
					PopCurrentTask();
				}
				else
				{
					try
					{
						RunOnFinish(pm);
					}
					finally
					{
						PopCurrentTask();
						if (pm.Task.IsRoot)
						{
							CompleteRootTaskExecution(pm.Task);
						}
						// Reached for a queue-type task only when queuing threw before queued was
						// set, for example while saving to the database. No pool callback will
						// then unregister it, so it is removed here.
						if (IsUseQueue(pm.Task))
						{
							_taskHolder.RemoveTask(pm.Task.Id);
						}
					}
				}
			}
		}

		private void ExecuteInQueueStagesInternal(ServerTaskMetadata pm)
		{
			// The WaitInQueue status is saved before enqueuing, so the stored state shows the task
			// as waiting. The lock keeps adds from this class one at a time.
			pm.Task.Status = BpStatus.WaitInQueue;
			SaveTaskInDatabase(pm.Task);

			lock (_fixedQueueTaskPool)
			{
				_fixedQueueTaskPool.AddTask(new GARVOLIX.TaskServer.Core.Tasks.Queue.TaskInQueueMetadata(pm, token =>
				{
					// Runs when the pool dequeues the task: state is reset, the task is marked
					// Running and saved, and all stages run on the pool's thread.
					pm.Task.ResetState();

					pm.Task.Status = BpStatus.Running;
					SaveTaskInDatabase(pm.Task);

					ExecuteStagesInternal(pm);
				}, pm.Task.StartTime, GARVOLIX.TaskServer.Core.Tasks.Queue.TaskPriority.High));
			}
		}

		/// <summary>
		/// Each stage method returns true once CompleteExecution is set, and that stops the later
		/// stages. For example, if Execute throws, the result is set to failed, CompleteExecution
		/// becomes true, and AfterExecute is skipped. A handler that sets CompleteExecution in
		/// BeforeExecute skips both later stages.
		/// </summary>
		private void ExecuteStagesInternal(ServerTaskMetadata pm)
		{
			if (pm.IsStageAvailable(BpStage.BeforeExecute))
			{
				if (RunBeforeExecuteStage(pm))
				{
					return;
				}
			}

			if (pm.IsStageAvailable(BpStage.Execute))
			{
				if (RunExecuteStage(pm))
				{
					return;
				}
			}

			RunAfterExecuteStage(pm);
		}

		private bool RunBeforeExecuteStage(ServerTaskMetadata pm)
		{
			try
			{
				pm.Task.Stage = BpStage.BeforeExecute;
				if (pm.Handler != null)
				{
					pm.Handler.BeforeExecute(pm.Task);
				}
			}
			catch (Exception ex)
			{
				if (pm.Task.PopulateExceptions)
				{
					throw;
				}
				if (ex is System.Threading.ThreadAbortException ||
				  ex is OperationCanceledException)
				{
					pm.Task.Result.SetInterrupted(ex);
				}
				else
				{
					pm.Task.Result.SetFailed(ex);
				}
				pm.Task.CompleteExecution = true;
			}
			finally
			{
				// OnError runs whenever the result is failed or interrupted after this stage,
				// including when the handler set it without throwing.
				if ((pm.Task.Result != null) && pm.Task.Result.IsFailedOrInterrupted && (pm.Handler != null))
				{
					pm.Handler.OnError(pm.Task);
				}
			}
			if (pm.Task.CompleteExecution)
			{
				return true;
			}
			return false;
		}

		private bool RunExecuteStage(ServerTaskMetadata pm)
		{
			try
			{
				pm.Task.Stage = BpStage.Execute;
				if (pm.Handler != null)
				{
					pm.Handler.Execute(pm.Task);
				}
			}
			catch (Exception ex)
			{
				if (pm.Task.PopulateExceptions)
				{
					throw;
				}
				if (ex is System.Threading.ThreadAbortException ||
				  ex is OperationCanceledException)
				{
					pm.Task.Result.SetInterrupted(ex);
				}
				else
				{
					pm.Task.Result.SetFailed(ex);
				}
				pm.Task.CompleteExecution = true;
			}
			finally
			{
				if (pm.Task.Result.IsFailedOrInterrupted && (pm.Handler != null))
				{
					pm.Handler.OnError(pm.Task);
				}
			}
			if (pm.Task.CompleteExecution)
			{
				return true;
			}
			return false;
		}

		protected override BizTask ExecuteSubsequentTaskInternal(BizTask task)
		{
			return ExecuteTaskInternal(task);
		}

		private void RunAfterExecuteStage(ServerTaskMetadata pm)
		{
			try
			{
				pm.Task.Stage = BpStage.AfterExecute;
				if (pm.Handler != null)
				{
					pm.Handler.AfterExecute(pm.Task);
				}
			}
			catch (Exception ex)
			{
				if (pm.Task.PopulateExceptions)
				{
					throw;
				}
				if (ex is System.Threading.ThreadAbortException ||
				  ex is OperationCanceledException)
				{
					pm.Task.Result.SetInterrupted(ex);
				}
				else
				{
					pm.Task.Result.SetFailed(ex);
				}
				pm.Task.CompleteExecution = true;
			}
			finally
			{
				// Checks only IsFailed, so an interrupted AfterExecute does not call OnError,
				// unlike the two earlier stages.
				if ((pm.Task.Result != null) && pm.Task.Result.IsFailed &&
				  (pm.Handler != null))
				{
					pm.Handler.OnError(pm.Task);
				}
			}
		}

		/// <summary>
		/// Exceptions from OnFinish are recorded on the result the same way as stage exceptions and
		/// propagate only with PopulateExceptions.
		/// </summary>
		private void RunOnFinish(ServerTaskMetadata pm)
		{
			if (pm.Handler != null)
			{
				try
				{
					pm.Handler.OnFinish(pm.Task);
				}
				catch (Exception ex)
				{
					if (pm.Task.PopulateExceptions)
					{
						throw;
					}
					if (ex is System.Threading.ThreadAbortException ||
					  ex is OperationCanceledException)
					{
						pm.Task.Result.SetInterrupted(ex);
					}
					else
					{
						pm.Task.Result.SetFailed(ex);
					}
					pm.Task.CompleteExecution = true;
				}
			}
		}

		/// <summary>
		/// Hook for finished root tasks; the base does nothing and MainServerTaskDispatcher
		/// overrides it.
		/// </summary>
		protected virtual void CompleteRootTaskExecution(BizTask task)
    {

    }

		public override void CleanUpTask(Guid taskId)
		{
			TaskStatusHolder.Instance.RemoveCompletedTask(taskId);
		}

		/// <summary>
		/// Runs handler cleanup over the whole task tree first, then removes the completed task
		/// from storage.
		/// </summary>
		public void CleanUpTask(BizTask task)
		{
			CleanUpTaskTree(task);
			TaskStatusHolder.Instance.RemoveCompletedTaskFromStorage(task.Id);
		}

		protected void CleanUpTaskTree(BizTask task)
		{
			var handler = ServerTaskHandlerHolder.Instance.GetHandler(task.TaskTypeId);
			if(handler!=null)
			{
				handler.CleanUp(task);
			}

			// The parent's child list stays locked while each child's subtree is cleaned, so child
			// lists are locked top-down along each branch.
			lock (task.ChildTasks)
			{
				foreach (BizTask childTask in task.ChildTasks)
				{
					CleanUpTaskTree(childTask);
				}
			}
		}

		/// <summary>
		/// Written under the writer lock of _ampeLock.
		/// </summary>
		internal void SetMonitoredTaskEnabled(bool value)
		{
			using (GARVOLIX.MarshalObjects.MethodCallService.ReaderWriterLockService.GetWriter(_ampeLock))
			{
				this._areMonitoredTasksEnabled = value;
			}
		}

		public override GARVOLIX.MarshalObjects.Tasks.TaskMsg.SendTaskMsgResult SendTaskMsg(Guid taskId,
		  GARVOLIX.MarshalObjects.Tasks.TaskMsg.BpMsg msg)
		{
			return _taskHolder.SendTaskMsg(taskId, msg);
		}

		/// <summary>
		/// isComplete false removes a root task from the root collection instead of completing it.
		/// The holder entry is removed in every case, even when OnFinish throws.
		/// </summary>
		private void FinishExecutedTaskInQueue(GARVOLIX.TaskServer.Core.Tasks.Queue.TaskInQueueMetadata taskInQueueMetadata, bool isComplete = true)
		{
			ServerTaskMetadata pm = taskInQueueMetadata.Sm;
			try
			{
				RunOnFinish(pm);
			}
			finally
			{
				if (pm.Task.IsRoot)
				{
					if (isComplete)
					{
						CompleteRootTaskExecution(pm.Task);
					}
					else
					{
						RemoveTaskFromRootCollection(pm.Task.Id);
					}
				}
				_taskHolder.RemoveTask(pm.Task.Id);
			}
		}

		/// <summary>
		/// Records the pool-reported exception with the same rules as ExecuteTaskInternal. The
		/// finally still runs FinishExecutedTaskInQueue, so OnFinish and unregistering happen even
		/// when ex is rethrown for PopulateExceptions.
		/// </summary>
		private void FinishErrorTaskInQueue(GARVOLIX.TaskServer.Core.Tasks.Queue.TaskInQueueMetadata taskInQueueMetadata, Exception ex)
		{
			try
			{
				var pm = taskInQueueMetadata.Sm;
				if (pm.Task.PopulateExceptions)
				{
					throw ex;
				}
				if (!(ex is BizTaskBlockedException))
				{
					if (ex is System.Threading.ThreadAbortException ||
						ex is OperationCanceledException)
					{
						pm.Task.Result.SetInterrupted(ex);
					}
					else
					{
						pm.Task.Result.SetFailed(ex);
					}
				}
				pm.Task.CompleteExecution = true;
			}
			finally
			{
				FinishExecutedTaskInQueue(taskInQueueMetadata);
			}
		}
		
		/// <summary>
		/// True only for types derived, directly or indirectly, from QueueClientServerBizTask.
		/// IsSubclassOf returns false for that class itself, so a plain QueueClientServerBizTask
		/// runs unqueued.
		/// </summary>
		protected bool IsUseQueue(BizTask bizTask)
		{
			return bizTask.GetType().IsSubclassOf(typeof(QueueClientServerBizTask));
		}
	}

  public class MainServerTaskDispatcher : ServerTaskDispatcher
  {
    private readonly IServerNodeResolver _taskResolver;

    public override BpRunningNode NodeInformation
    {
      get { return _nodeInformation; }
    }

    private readonly BpRunningNode _nodeInformation = new BpRunningNode(BpRunningNode.Type.MainServer);

    public MainServerTaskDispatcher(IServerNodeResolver taskResolver)
    {
      _taskResolver = taskResolver;
    }

    /// <summary>
    /// Base startup runs first, then the client message dispatchers and TaskStatusHolder, which
    /// gets this dispatcher and the repository.
    /// </summary>
    public override void Start(IExecutedTaskRepository executedTaskRepository)
    {
      base.Start(executedTaskRepository);

      GARVOLIX.TaskServer.Core.Tasks.Messages.MessageDispatcher<GARVOLIX.TaskServer.Core.Tasks.Messages.ClientMessageDispatcher>.Instance.Start();
      GARVOLIX.TaskServer.Core.Tasks.Messages.MessageDispatcher<GARVOLIX.TaskServer.Core.Tasks.Messages.ClientRemoteMessageDispatcher>.Instance.Start();
      TaskStatusHolder.Instance.Start(this, executedTaskRepository);
    }

    /// <summary>
    /// Sends the task to a satellite only when it is a root task implementing IClientServerBizTask,
    /// a resolver exists and approves it, and a satellite is returned. Every other case runs
    /// locally through the base class.
    /// </summary>
    public override BizTask RunTask(BizTask task)
    {
      task.Node = TaskDispatcher.Instance.NodeInformation;

      if (task.IsRoot)
      {
        var clientTask = task as IClientServerBizTask;
        if (clientTask != null)
        {
          if (_taskResolver != null && _taskResolver.ShouldBeExecutedOnSatellite(clientTask))
          {
            MultiNodes.Satellite.SatelliteMetadata sm = _taskResolver.GetSatellite(task);
            if (sm != null)
            {
              return SendTaskOnSatellite(task, sm);
            }
          }
        }
      }
      return base.RunTask(task);
    }

    private BizTask SendTaskOnSatellite(BizTask task, MultiNodes.Satellite.SatelliteMetadata sm)
    {
      // Registered with the satellite metadata, and the permission check runs before anything is
      // queued or sent. The node is set back to this server after dispatch.
      ServerTaskMetadata pm = _taskHolder.AddTask(task, false, sm);
      try
      {
        pm.CheckPermission();

		if (IsUseQueue(pm.Task))
		{
			ExecuteInQueueStagesInternal(pm);
		}
		else
		{
			pm.ExecuteOnSatellite();
		}
        task.Node = TaskDispatcher.Instance.NodeInformation;
        return pm.Task;
      }
      catch (Exception ex)
      {
        if (pm.Task.PopulateExceptions)
        {
          throw;
        }
        // Same exception rules as ExecuteTaskInternal, except the task is returned instead of
        // running OnFinish.
        if (!(ex is BizTaskBlockedException))
        {
          if (ex is System.Threading.ThreadAbortException ||
            ex is OperationCanceledException)
          {
            pm.Task.Result.SetInterrupted(ex);
          }
          else
          {
            pm.Task.Result.SetFailed(ex);
          }
        }
        pm.Task.CompleteExecution = true;
        return pm.Task;
      }
      finally
      {
        if (!IsUseQueue(task))
        {
          _taskHolder.RemoveTask(task.Id);
        }
      }
    }

		/// <summary>
		/// Unlike the base queue path, this version does not save the waiting state or lock the
		/// pool, and the queued work runs the task on its satellite.
		/// </summary>
		private void ExecuteInQueueStagesInternal(ServerTaskMetadata pm)
		{
			pm.Task.Status = BpStatus.WaitInQueue;
			
			_fixedQueueTaskPool.AddTask(new GARVOLIX.TaskServer.Core.Tasks.Queue.TaskInQueueMetadata(pm, token =>
			{
				pm.Task.Status = BpStatus.Running;
				pm.ExecuteOnSatellite();
			}, pm.Task.StartTime, GARVOLIX.TaskServer.Core.Tasks.Queue.TaskPriority.High));
		}

    public override BpExecuteState RunTaskAsync(BizTask task)
    {
      task.Node = TaskDispatcher.Instance.NodeInformation;
      if (task.IsRoot)
      {
        var clientTask = task as IClientServerBizTask;
        if (clientTask != null)
        {
          if (_taskResolver != null && _taskResolver.ShouldBeExecutedOnSatellite(clientTask))
          {
            MultiNodes.Satellite.SatelliteMetadata sm = _taskResolver.GetSatellite(task);
            if (sm != null)
            {
              return RunTaskOnSatelliteAsync(task, sm);
            }
          }
        }
      }
      return base.RunTaskAsync(task);
    }

    private BpExecuteState RunTaskOnSatelliteAsync(BizTask bizTask, MultiNodes.Satellite.SatelliteMetadata sm)
    {
      var task = new ThreadedTask<BizTask>(t => RunTaskOnSatelliteAsyncBody(bizTask, sm, t),
                                           null, GetAsyncThreadName(bizTask), bizTask.ContextData);
      task.Start();

      return new BpExecuteState(bizTask.Id, task);
    }

    /// <summary>
    /// The finally always unregisters the task and completes it as a root task; only root tasks
    /// reach this body through RunTaskAsync. Reassigning bizTask to pm.Task makes the finally use
    /// the holder's task object.
    /// </summary>
    private BizTask RunTaskOnSatelliteAsyncBody(BizTask bizTask, MultiNodes.Satellite.SatelliteMetadata sm, ThreadedTask<BizTask> task)
    {
      ServerTaskMetadata pm = _taskHolder.AddTask(bizTask, true, sm);
      pm.AsyncProcessTask = task;
      try
      {
        pm.CheckPermission();

        pm.ExecuteOnSatellite();
        bizTask = pm.Task;
        return pm.Task;
      }
      catch (Exception ex)
      {
        if (pm.Task.PopulateExceptions)
        {
          throw;
        }
        if (!(ex is BizTaskBlockedException))
        {
          if (ex is System.Threading.ThreadAbortException ||
            ex is OperationCanceledException)
          {
            pm.Task.Result.SetInterrupted(ex);
          }
          else
          {
            pm.Task.Result.SetFailed(ex);
          }
        }
        pm.Task.CompleteExecution = true;
        return pm.Task;
      }
      finally
      {
        _taskHolder.RemoveTask(bizTask.Id);
        CompleteRootTaskExecution(bizTask);
      }
    }

    /// <summary>
    /// A task is tracked when its TrackMode has track or log, or when it is a client task called
    /// asynchronously. Tracked tasks go to TaskStatusHolder's completed set, and the rest leave the
    /// root collection. For example, an untracked synchronous client task is simply dropped from
    /// the root collection.
    /// </summary>
    protected override void CompleteRootTaskExecution(BizTask task)
    {
      bool needToTrackTask = task.TrackMode.HasTrackOrLog();
      if (!needToTrackTask)
      {
        var clientTask = task as IClientServerBizTask;
        needToTrackTask = clientTask != null && clientTask.CallServerAsynchronously;
      }

      if (needToTrackTask)
      {
        TaskStatusHolder.Instance.AddToCompleted(task);
      }
      else
      {
        RemoveTaskFromRootCollection(task.Id);
      }
    }

    /// <summary>
    /// Reads status from TaskStatusHolder for the caller's login, not from the local metadata
    /// holder used by the base.
    /// </summary>
    public override BizTask GetTaskStatus(Guid taskId)
    {
      return TaskStatusHolder.Instance.GetTaskStatus(ContextDataHelper.GetClientLogin(), taskId);
    }

    public override void SaveTaskInDatabase(BizTask task)
    {
      TaskStatusHolder.Instance.SaveTaskInDatabase(task);
    }

    public override List<BizTask> GetAllTaskFromDatabase(string serverId)
    {
      return TaskStatusHolder.Instance.GetAllTaskFromDatabase();
    }

		/// <summary>
		/// Each task the pool removes for this wait data has its current state saved to the
		/// database.
		/// </summary>
		public override void ClearQueue(BpClientWaitData clientWaitData)
	  {
		  var taskInQueueMetadatas = _fixedQueueTaskPool.ClearQueue(clientWaitData);
		  foreach (GARVOLIX.TaskServer.Core.Tasks.Queue.TaskInQueueMetadata taskInQueueMetadata in taskInQueueMetadatas)
		  {
			  TaskStatusHolder.Instance.SaveTaskInDatabase(taskInQueueMetadata.Task);
		  }
	  }
  }
}
