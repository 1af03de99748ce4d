/*
 * Holds the execution state of one client task. It picks a handler by task type, gives the handler
 * a cancellation source linked to the parent's when one exists, marks the task running and
 * resolves the server named on it. For server-bound tasks, SendOnServer sends a clone either
 * through the non-immediate sender or by a direct call. It then swaps the returned task into Task
 * and into the parent's child list. While that call runs, a flag routes cancellation, messages and
 * status updates to the server, and Dispose finally marks the task complete.
 */
using System;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskClient.Core.Wcf.Resources;

namespace GARVOLIX.TaskClient.Core.Tasks
{
    public class ClientTaskMetadata : TaskExecutionMetadata, IDisposable
    {
        /// <summary>
        /// Set only while SendOnServer runs. CancelTask, SendMessage and
        /// TryUpdateNonImmediateTaskStatus check it to decide whether to involve the server.
        /// </summary>
        private bool _isSentOnServer;

        public ITaskHandler Handler { get; protected set; }

        /// <summary>
        /// A task with neither a handler nor the server flag skips every stage in the dispatcher.
        /// </summary>
        public bool IsTaskExecutable => Handler != null || IsSendOnServerTask;

        public bool IsSendOnServerTask
        {
            get
            {
                return (Task is IClientServerBizTask cst) && cst.SendOnServer;
            }
        }

        public ServerMetadata Server { get; set; }

        public ClientTaskMetadata(BizTask task, bool isAsync, ClientTaskMetadata parentTaskMetadata) : 
            base(task, isAsync, parentTaskMetadata)
        {
            Handler = TaskHandlerHolder.Instance.GetHandler(task.TaskTypeId);

            if (Handler != null)
            {
                // A child task's token source is linked to its parent's, so cancelling the parent
                // cancels the children too, and cancelling a child leaves the parent and siblings.
                Cts = parentTaskMetadata != null && parentTaskMetadata.Cts != null ? CancellationTokenSource.CreateLinkedTokenSource(parentTaskMetadata.Cts.Token) : new CancellationTokenSource();
                Handler.SetCancellationTokenSource(Cts);
            }

            // These are set before the server lookup, so a task with an unknown server id is
            // already marked Running with a start time when the exception below is thrown.
            Task.Status = BpStatus.Running;
            Task.StartTime = DateTime.Now;

            if (Task is IClientServerBizTask cst)
            {
                Server = ServerHolder.Instance.Get(cst.ServerId);
                // An unknown server id fails construction, so AddTask throws before anything is
                // stored in the holder.
                if (Server == null)
                {
                    throw new BusinessLogicException(
                        String.Format(
                        Resource.ClientTaskMetadata_SpecifiedServerNotFound,
                        cst.ServerId));
                }
            }
        }

        public void Dispose()
        {
            // Only a task still Running becomes Completed with a finish time, and any other status
            // is kept. The stage is set to Complete in every case.
            if (Task.Status == BpStatus.Running)
            {
                Task.Status = BpStatus.Completed;
                Task.FinishTime = DateTime.Now;
            }
            Task.Stage = BpStage.Complete;
        }

        public void SendOnServer()
        {
            if (!IsSendOnServerTask)
                throw new InvalidOperationException();

            BizTask parent = Task.ParentTask;
            try
            {
                _isSentOnServer = true;

                //Клонируем задчу, что бы не было проблем с циклическими ссылками
                IClientServerBizTask tempCts =
                    Task.Clone(BpCloneContext.SendOnServer) as IClientServerBizTask;

                //Note: requestedTask должна содержать информацию, по которой сервер может вызвать 
                // ClientCallback для установление соединения.
                // Т.е. клиент должен заранее установить соединение
                BizTask requestedTask;

                // In the asynchronous case the clone goes to the non-immediate sender, which
                // returns the reported task. Otherwise the server's dispatcher executes the clone
                // and returns the result.
                if (tempCts.CallServerAsynchronously)
                {
                    tempCts.Task.PopulateExceptions = false; // для отлавливания иземения статуса задачи

                    // Polls report the awaited task back; a tracked child's status updates reach
                    // its parent through TaskStatusCache.
                    requestedTask = NonImmediateTaskSender.Instance.SendTaskToServer(Server, tempCts.Task);
                    // Restores the caller's PopulateExceptions choice on the returned task, after
                    // it was forced off for the send.
                    requestedTask.PopulateExceptions = Task.PopulateExceptions;
                }
                else
                {
                    requestedTask = ProcessManager.GetProcessDispatcher(Server).ExecuteTask(tempCts.Task);
                }

                // The parent's ChildTasks entry with the same id is replaced by the returned task,
                // which is pointed back at the parent.
                if (parent != null)
                {
                    ChangeChildTask(requestedTask);
                }

                // From here on, Task refers to the returned object, and the dispatcher hands that
                // object back to its caller.
                Task = requestedTask;
            }
            finally
            {
                _isSentOnServer = false;
            }
        }

        /// <summary>
        /// Returns true only when a task thread exists and is aborted. Otherwise it cancels and
        /// drops the token source and returns false, which makes the dispatcher also send the abort
        /// to the active satellites.
        /// </summary>
        public override bool CancelTask()
        {
            if (_isSentOnServer)
            {
                ProcessManager.GetProcessDispatcher(Server).AbortTask(Task.Id);
            }

            Task.Result.SetInterrupted();
            NonImmediateTaskSender.Instance.TaskCompleted(Task);

            if (TaskThread != null)
            {
                TaskThread.Abort();
                return true;
            }

            if (Cts != null && !Cts.IsCancellationRequested)
            {
                Cts.Cancel();
                Cts.Dispose();
                Cts = null;
            }
            return false;
        }

        public override SendTaskMsgResult SendMessage(BpMsg msg)
        {
            // The result starts as NotHandled, so a task that is neither on the server nor has a
            // handler reports NotHandled.
            var res = SendTaskMsgResult.NotHandled;
            if (_isSentOnServer)
                res = ProcessManager.GetProcessDispatcher(Server).SendTaskMsg(Task.Id, msg);
            // Falls back to the local handler, if there is one, when the server does not know the
            // task or did not handle the message.
            if (Handler != null && res.HasAnyFlag(SendTaskMsgResult.NotFound, SendTaskMsgResult.NotHandled))
                res = Handler.HandleMessage(Task, msg) ? SendTaskMsgResult.Handled : SendTaskMsgResult.NotReceived;
            return res;
        }

        public override void CheckPermission()
        {

        }

        internal void TryUpdateNonImmediateTaskStatus(BizTask bp)
        {
            if (!_isSentOnServer)
                return;

            if (Task.ParentTask != null)
            {
                ChangeChildTask(bp);
            }
        }

        private void ChangeChildTask(BizTask newChildTask)
        {
            BizTask parent = Task.ParentTask;

            // The replacement runs under a lock on the parent's child list, which both
            // SendOnServer and status updates take through this method.
            lock (parent.ChildTasks)
            {
                var index = parent.ChildTasks.FindIndex(bp => bp.Id == newChildTask.Id);
                parent.ChildTasks[index] = newChildTask;
                newChildTask.ParentTask = parent;
            }
        }
    }
}
