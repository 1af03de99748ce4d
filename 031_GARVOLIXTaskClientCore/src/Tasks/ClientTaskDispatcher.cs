/*
 * Runs business tasks on the client, either on the calling thread or on a new thread. Each task's
 * metadata is registered in a shared holder and the task is driven through the before-execute,
 * execute and after-execute stages of its handler. The finish hook then runs and the metadata is
 * removed. Tasks flagged for the server are forwarded from the execute stage instead of running
 * the local handler. While root tasks run, they are also kept in a separate collection that feeds
 * the tracked-task queries. Abort, restart, messaging and database calls either try the local
 * holder first or go straight to the dispatcher of the server named on the task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core.Tasks.Messages;
using GARVOLIX.TaskClient.Core.Wcf.Resources;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskClient.Core.Tasks
{
    public class ClientTaskDispatcher : TaskDispatcher
    {
        /// <summary>
        /// Holds the root tasks while they execute. ExecuteTaskInternal adds each one and removes
        /// it in its finally block, and GetExecutingTrackedTasks and OfType read from here.
        /// </summary>
        protected RootTaskCollection _rootTasks = new RootTaskCollection();
        /// <summary>
        /// Keeps metadata for each task running through this dispatcher, keyed by task id. An entry
        /// lives from AddTask at the start of RunTask or the async body until RemoveTask in their
        /// finally blocks.
        /// </summary>
        protected ClientTaskMetadataHolder _taskHolder = new ClientTaskMetadataHolder();
        private readonly BpRunningNode _nodeInformation = new BpRunningNode(BpRunningNode.Type.Client);

        public override Boolean IsServerSide
        {
            get
            {
                return false;
            }
        }

        public override BpRunningNode NodeInformation
        {
            get
            {
                return _nodeInformation;
            }
        }

        #region Начало работы

        public void Start()
        {
            // Both status caches get this dispatcher, and GetTaskStatus consults them before the
            // local holder.
            TaskStatusCache.Instance.Start(this);
            TrackedTaskStatusCache.Instance.Start(this);
            MessageDispatcher.Instance.Start();
            Task.Core.Tasks.Events.EventProducer.Instance.Start();
        }

        #region Выполнение задач

        /// <summary>
        /// Returns pm.Task rather than the argument, because sending the task to the server can
        /// replace pm.Task with the server's copy.
        /// </summary>
        public override BizTask RunTask(BizTask task)
        {
            try
            {
                ClientTaskMetadata pm = _taskHolder.AddTask(task, false);
                ExecuteTaskInternal(pm);
                return pm.Task;
            }
            finally
            {
                // RemoveTask disposes the metadata, which marks a still-executing task as
                // Completed and sets its stage to Complete.
                _taskHolder.RemoveTask(task.Id);
            }
        }

        /// <summary>
        /// Метод для выполнения задачи как асинхронной, возвращает id запущенной задачи.
        /// </summary>
        /// <param name="bizTask">Задача</param>
        public override BpExecuteState RunTaskAsync(BizTask bizTask)
        {
            // Registration in the holder happens inside the thread body, not here. An AbortTask
            // issued right after this call may therefore not find the task locally and go straight
            // to the satellites.
            var threadedTask = new ThreadedTask<BizTask>(
                task => RunTaskAsyncBody(bizTask, task),
                null,
                GetAsyncThreadName(bizTask),
                true);

            threadedTask.Start();


            return new BpExecuteState(
                bizTask.Id,
                threadedTask);
        }

        private BizTask RunTaskAsyncBody(BizTask bizTask, ThreadedTask<BizTask> task)
        {
            try
            {
                ClientTaskMetadata pm = _taskHolder.AddTask(bizTask, true);
                pm.AsyncProcessTask = task;

                ExecuteTaskInternal(pm);

                return pm.Task;
            }
            finally
            {
                _taskHolder.RemoveTask(bizTask.Id);
            }
        }

        /// <summary>
        /// Метод для выполнения задачи как асинхронной.
        /// Без ожидания запущенной задачи.
        /// </summary>
        /// <param name="task">Задача</param>
        public void StartTask(BizTask task)
        {
            // The BpExecuteState is discarded, so the caller gets no handle to the running thread.
            RunTaskAsync(task);
        }

        #region Управление процессами

        /// <summary>
        /// Прервать указанную задачу.
        /// </summary>
        /// <param name="taskGuid">Идентификатор запущенной задачи</param>
        /// <exception cref="CommunicationException">Ошибка связи с сервером</exception>
        /// <exception cref="FaultException"> Если процесс не найден </exception>
        public override void AbortTask(Guid taskGuid)
        {
            // A local task is cancelled through its metadata. When the id is unknown locally, or
            // CancelTask returns false, the abort also goes to every active satellite in turn. For
            // example, a server-bound task with no thread of its own is aborted on the server and
            // its token is cancelled, but CancelTask returns false, so the satellites are asked as
            // well.
            if (!_taskHolder.CancelTask(taskGuid))
            {
                foreach (ServerMetadata server in ServerHolder.Instance.GetActiveSatellites().Values)
                    ProcessManager.GetProcessDispatcher(server).AbortTask(taskGuid);
            }
        }

        /// <summary>
        /// Перезапустить задачу на сателлите, с которого она была запущена
        /// </summary>
        /// <param name="task"></param>
        public override void RestartTask(BizTask task)
        {
            // Restart, remove and save go only to the server named by an IClientServerBizTask. For
            // any other task, or an unknown server id, these calls do nothing.
            ServerMetadata server = GetServerFromTask(task);
            if (server != null)
                ProcessManager.GetProcessDispatcher(server).RestartTask(task);
        }

        /// <summary>
        /// Прервать и очистить указанную задачу.
        /// </summary>
        /// <param name="task">Задача</param>
        public override void AbortAndRemoveTask(BizTask task)
        {
            ServerMetadata server = GetServerFromTask(task);
            if (server != null)
                ProcessManager.GetProcessDispatcher(server).AbortAndRemoveTask(task);
        }

        protected override BizTask ExecuteSubsequentTaskInternal(BizTask task)
        {
            throw new BusinessLogicException("CantStartSubsequentTaskOnClientSide");
        }

        /// <summary>
        /// Task queues are kept by the server's dispatcher; the client has none, so this always throws.
        /// </summary>
        public override void ClearQueue(BpClientWaitData clientWaitData)
        {
            throw new BusinessLogicException("CantClearQueueOnClientSide");
        }

        #endregion

        #region Получение заданий в работе

        /// <summary>
        /// Получить количество выполняющихся задач
        /// </summary>
        /// <returns>Количество выполняющихся задач</returns>
        public override int GetExecutingCount()
        {
            // Counts holder entries, so a task counts from AddTask until RemoveTask, whether it
            // runs locally or waits on a server.
            return _taskHolder.GetExecutingCount();
        }

        #endregion

        #endregion

        #endregion

        #region INTERNAL IMPLEMENTATION

        private void ExecuteTaskInternal(ClientTaskMetadata pm)
        {
            try
            {
                // A task tied to an inactive server returns before any stage. The finally block
                // still calls OnFinish, so a handler can see OnFinish without ever seeing
                // BeforeExecute.
                if (pm.Server != null && !pm.Server.IsActive)
                    return;

                if (pm.IsTaskExecutable)
                {
                    pm.CheckPermission();

                    // The task is registered only after the permission check, so a task rejected
                    // there never appears among the tracked root tasks.
                    if (pm.Task.IsRoot)
                        _rootTasks.AddTaskTask(pm.Task);

                    ExecuteStagesInternal(pm);
                }
            }
            finally
            {
                RunOnFinish(pm);
                if (pm.Task.IsRoot)
                    _rootTasks.RemoveRootTask(pm.Task.Id);
            }
        }

        /// <summary>
        /// Выполнить все Стадии исполнения задачи
        /// </summary>
        /// <param name="pm"></param>
        private void ExecuteStagesInternal(ClientTaskMetadata pm)
        {
            // Each stage returns true to stop the chain. An error, an interruption, or
            // CompleteExecution set by the handler skips the later stages, so AfterExecute runs
            // only when both earlier stages finished without any of these.
            if (RunBeforeExecuteStage(pm))
                return;
            if (RunExecuteStage(pm))
                return;
            RunAfterExecuteStage(pm);
        }

        /// <summary>
        /// A task without a handler returns false, and the chain goes on to RunExecuteStage, which
        /// may still send the task to the server.
        /// </summary>
        private bool RunBeforeExecuteStage(ClientTaskMetadata pm)
        {
            if (pm.Handler != null)
            {
                try
                {
                    pm.Task.Stage = BpStage.BeforeExecute;
                    pm.Handler.BeforeExecute(pm.Task);
                }
                catch (Exception e)
                {
                    // When rethrown, the result is not marked. OnError in the finally block then
                    // runs only if the result was already failed or interrupted.
                    if (pm.Task.PopulateExceptions) throw;

                    // Thread abort and cancellation count as interruption; every other exception
                    // counts as failure. Here OnError fires for both.
                    if ((e is ThreadAbortException) || (e is OperationCanceledException))
                        pm.Task.Result.SetInterrupted(e);
                    else
                        pm.Task.Result.SetFailed(e);

                    pm.Task.CompleteExecution = true;
                }
                finally
                {
                    if (pm.Task.Result.IsFailedOrInterrupted)
                        pm.Handler.OnError(pm.Task);
                } // try

                if ( pm.Task.CompleteExecution || // явное завершение задачи или ошибка
                    pm.Task.Result.IsFailedOrInterrupted)
                    return true;
            } // TaskHandler found
            return false;
        }

        private bool RunExecuteStage(ClientTaskMetadata pm)
        {
            try
            {
                // A server-bound task is forwarded even when a handler exists. SendOnServer can
                // replace pm.Task, so the checks below read the returned task.
                if (pm.IsSendOnServerTask)
                {
                    pm.SendOnServer();
                }
                else if (pm.Handler != null)
                {
                    pm.Task.Stage = BpStage.Execute;
                    pm.Handler.Execute(pm.Task);
                }
            }
            catch (Exception e)
            {
                // Every exception is logged, including those rethrown just below.
                Logger.Write(e.Message);
                Logger.Write(e.StackTrace);
                if (pm.Task.PopulateExceptions) throw;

                if ((e is ThreadAbortException) || (e is OperationCanceledException))
                    pm.Task.Result.SetInterrupted(e);
                else
                    pm.Task.Result.SetFailed(e);

                pm.Task.CompleteExecution = true;
            }
            finally
            {
                // At this stage OnError runs only for a failed result; an interrupted result skips
                // it.
                if (pm.Task.Result.IsFailed)
                {
                    if (pm.Handler != null)
                        pm.Handler.OnError(pm.Task);
                }
            }

            return
                pm.Task.CompleteExecution || // явное завершение задачи или ошибка
                    pm.Task.Result.IsFailedOrInterrupted;
        }

        /// <summary>
        /// Any exception here is captured into the result and never rethrown, whatever
        /// PopulateExceptions says. CompleteExecution is set in both branches.
        /// </summary>
        private void RunAfterExecuteStage(ClientTaskMetadata pm)
        {
            //Всегда должен выполняться, независимо от наличия ошибки
            if (pm.Handler != null)
            {
                try
                {
                    pm.Task.Stage = BpStage.AfterExecute;
                    pm.Handler.AfterExecute(pm.Task);
                }
                catch (Exception e)
                {
                    if ((e is ThreadAbortException) || (e is OperationCanceledException))
                    {
                        pm.Task.Result.SetInterrupted(e);
                        pm.Task.CompleteExecution = true;
                    }
                    else
                    {
                        pm.Task.Result.SetFailed(e);
                        pm.Task.CompleteExecution = true;
                    }
                }
                finally
                {
                    if (pm.Task.Result.IsFailed)
                        pm.Handler.OnError(pm.Task);
                } // try
            }
        }

        /// <summary>
        /// Runs from the finally block of ExecuteTaskInternal, so it follows success, failure,
        /// interruption or an early return. If it rethrows while another exception is already
        /// propagating, C# lets the new exception replace the old one.
        /// </summary>
        private void RunOnFinish(ClientTaskMetadata pm)
        {
            if (pm.Handler != null)
            {
                try
                {
                    pm.Handler.OnFinish(pm.Task);
                }
                catch (Exception e)
                {
                    if (pm.Task.PopulateExceptions) throw;

                    if ((e is ThreadAbortException) || (e is OperationCanceledException))
                        pm.Task.Result.SetInterrupted(e);
                    else
                        pm.Task.Result.SetFailed(e);

                    pm.Task.CompleteExecution = true;
                }
            }
        }

        #endregion

        #region Вспомогательные функции

        /// <summary>
        /// Получить задачу со статусом
        /// </summary>
        /// <param name="taskId">Id задачи</param>
        /// <returns></returns>
        public override BizTask GetTaskStatus(Guid taskId)
        {
            // Looks in three places in order: the status cache, the tracked-task cache, then a
            // running root task in the local holder, returned as a status clone. A running
            // non-root task or an unknown id yields null.
            return TaskStatusCache.Instance.GetTaskStatus(taskId) ?? TrackedTaskStatusCache.Instance.GetTask(taskId) ??
                (_taskHolder.GetTaskMetadata(taskId) is ClientTaskMetadata pm && pm.Task.IsRoot
                    ? pm.Task.Clone(BpCloneContext.Status)
                    : null);
        }

        #endregion

        /// <summary>
        /// Адрес машины вызывающей метод
        /// </summary>
        /// <returns>Возвращает адрес машины вызывающей метод</returns>
        public override ContextData GetContextData()
        {
            // Identifies the caller by the local machine name plus the user name and login from
            // the client user context.
            return new ContextData(
                Environment.MachineName,
                ClientParameters.UserContext.UserName,
                ClientParameters.UserContext.UserLogin);
        }

        #region Class API

        public override void CleanUpTask(Guid taskId)
        {
        }

        /// <summary>
        /// Получить задачи, сохраненные в базе данных.
        /// (Используется для отображения представления в UI). Реализована в ISatelliteServerProcessDispatcher.
        /// </summary>
        /// <exception cref="CommunicationException" />
        public override List<BizTask> GetAllTaskFromDatabase(string serverId)
        {
            // An unknown server id gives an empty list. Otherwise the server's dispatcher is
            // asked, and no exception from it is caught here.
            ServerMetadata server = ServerHolder.Instance.Get(serverId);
            return server ==
                null ?
                    new List<BizTask>() : ProcessManager.GetProcessDispatcher(server).GetAllTaskFromDatabase();
        }

        #endregion

        public virtual List<BizTask> GetExecutingTrackedTasks()
        {
            return _rootTasks.GetClonedTasks();
        }

        /// <summary>
        /// Status updates for server-bound tasks pass on only while metadata for the id is still in
        /// the holder; after RemoveTask they are ignored.
        /// </summary>
        internal void TryUpdateNonImmediateTaskStatus(BizTask bp)
        {
            ClientTaskMetadata meta = _taskHolder.GetTaskMetadata(bp.Id);
            meta?.TryUpdateNonImmediateTaskStatus(bp);
        }

        public override SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg)
        {
            // The local holder answers first. A known local task that didn't take the message
            // comes back as NotHandled rather than NotFound, so only an unknown id reaches the
            // server.
            var result = _taskHolder.SendTaskMsg(taskId, msg);
            if (result == SendTaskMsgResult.NotFound)
            {
                BizTask task = TaskStatusCache.Instance.GetTaskStatus(taskId);
                // The server comes from the status-cache copy of the task. If that copy is missing
                // or not an IClientServerBizTask, NotFound is returned.
                if (task != null && task is IClientServerBizTask cst)
                {
                    ServerMetadata server = ServerHolder.Instance.Get(cst.ServerId);
                    result = ProcessManager.GetProcessDispatcher(server).SendTaskMsg(taskId, msg);
                }
            }
            return result;
        }

        public IEnumerable<T> OfType<T>() where T : BizTask
        {
            return _rootTasks.OfTypeCloned<T>();
        }

        public override void SaveTaskInDatabase(BizTask task)
        {
            ServerMetadata server = GetServerFromTask(task);
            if (server != null)
                ProcessManager.GetProcessDispatcher(server).SaveTaskInDatabase(task);
        }

        private ServerMetadata GetServerFromTask(BizTask task)
        {
            // Only an IClientServerBizTask carries a server id. Any other task maps to null, which
            // every caller treats as nothing to do.
            if (!(task is IClientServerBizTask cst))
                return null;

            return ServerHolder.Instance.Get(cst.ServerId);
        }
    }
}
