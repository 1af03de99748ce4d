using System;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Per-execution state of one task on the server: its handler, or the satellite it is sent to.
    /// Constructing it marks the task Running; Dispose marks it Completed if nothing else changed
    /// the status.
    /// </summary>
    public class ServerTaskMetadata : TaskExecutionMetadata, IDisposable
    {
        /// <summary>
        /// True only while ExecuteOnSatellite is running; during that time abort and messages are
        /// forwarded to the satellite.
        /// </summary>
        private bool _isSentOnSatellite;

        /// <summary>
        /// The local handler; null for a task sent to a satellite or with no handler registered.
        /// </summary>
        public IServerTaskHandler Handler { get; protected set; }

        /// <summary>
        /// The satellite the task runs on, or null when it runs on this server.
        /// </summary>
        public SatelliteMetadata Satellite { get; private set; }

        public ServerTaskMetadata(BizTask task, bool isAsync, ServerTaskMetadata parentTaskMetadata, SatelliteMetadata satellite = null)
            : base(task, isAsync, parentTaskMetadata)
        {
            Satellite = satellite;
            if (satellite == null)
            {
                Handler = ServerTaskHandlerHolder.Instance.GetHandler(task.TaskTypeId);
            }

            if (Handler != null)
            {
                // A child task's token source is linked to its parent's, so cancelling the parent
                // cancels the children too, and cancelling a child leaves the parent and siblings.
                Cts = parentTaskMetadata != null && parentTaskMetadata.Cts != null ? CancellationTokenSource.CreateLinkedTokenSource(parentTaskMetadata.Cts.Token) : new CancellationTokenSource();
                Handler.SetCancellationTokenSource(Cts);
            }

            Task.Status = BpStatus.Running;
            Task.StartTime = DateTime.Now;
        }

        /// <summary>
        /// A stage runs only while the task has a handler, has not been completed early and has not
        /// been cancelled.
        /// </summary>
        public bool IsStageAvailable(BpStage stage)
        {
            if (Handler == null || Task.CompleteExecution)
                return false;
            return Cts == null || !Cts.IsCancellationRequested;
        }

        /// <summary>
        /// Starts the task on its satellite and takes the satellite's copy of the task, reported
        /// when it completes there, as the result.
        /// </summary>
        public void ExecuteOnSatellite()
        {
            if (Satellite == null)
                throw new InvalidOperationException();

            BizTask parent = Task.ParentTask;
            try
            {
                _isSentOnSatellite = true;
                BizTask executed = NonImmediateTaskSender.Instance.SendTaskToSatellite(Satellite, Task.Clone(BpCloneContext.SendOnServer));
                if (parent != null)
                {
                    lock (parent.ChildTasks)
                    {
                        var index = parent.ChildTasks.FindIndex(bp => bp.Id == executed.Id);
                        if (index >= 0)
                            parent.ChildTasks[index] = executed;
                        executed.ParentTask = parent;
                    }
                }
                executed.PopulateExceptions = Task.PopulateExceptions;
                Task = executed;
            }
            finally
            {
                _isSentOnSatellite = false;
            }
        }

        /// <summary>
        /// A task sent to a satellite may run there only while the satellite is active.
        /// </summary>
        public override void CheckPermission()
        {
            if (Satellite != null && !SatelliteHolder.Instance.IsSatelliteActive(Satellite.ServerId))
            {
                throw new BusinessLogicException(MultiNodes.Resources.MultiserverResources.ServerUnavailable);
            }
        }

        public override bool CancelTask()
        {
            if (_isSentOnSatellite)
            {
                ServerNodeManager.GetProcessDispatcher(Satellite).AbortTask(Task.Id);
            }

            Task.Result.SetInterrupted();

            // True only when a dedicated task thread was aborted; token cancellation alone returns
            // false, so the dispatcher also broadcasts the abort to the satellites.
            if (TaskThread != null)
            {
                TaskThread.Abort();
                return true;
            }

            if (Cts != null && !Cts.IsCancellationRequested)
            {
                Cts.Cancel();
            }
            return false;
        }

        public override SendTaskMsgResult SendMessage(BpMsg msg)
        {
            if (_isSentOnSatellite)
                return ServerNodeManager.GetProcessDispatcher(Satellite).SendTaskMsg(Task.Id, msg);
            if (Handler == null)
                return SendTaskMsgResult.NotHandled;
            return Handler.HandleMessage(Task, msg) ? SendTaskMsgResult.Handled : SendTaskMsgResult.NotReceived;
        }

        public void Dispose()
        {
            if (Task.Status == BpStatus.Running)
            {
                Task.Status = BpStatus.Completed;
                Task.FinishTime = DateTime.Now;
            }
        }
    }
}
