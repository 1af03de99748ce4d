/*
 * Defines the contract a task dispatcher must fulfil: running tasks synchronously or
 * asynchronously, reading status, aborting, restarting, messaging, cleanup, database persistence
 * and clearing the queue. The static Instance field holds the dispatcher in use, and IsServerSide
 * tells whether that dispatcher is the server-side one. Almost every member is abstract and is
 * implemented by subclasses. This class adds only two things: an internal entry point for
 * subsequent tasks, and a helper that names the threads of asynchronous tasks.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Диспетчер задач.
    /// </summary> 
    public abstract class TaskDispatcher
    {
        /// <summary>
        /// Ссылка на экземпляр этого класса.
        /// </summary>
        public static TaskDispatcher Instance;

        /// <summary>
        /// Признак того, что это серверный экземпляр диспетчера.
        /// </summary>
        public abstract bool IsServerSide { get; }

        /// <summary>
        /// Информация о ноде.
        /// </summary>
        public abstract BpRunningNode NodeInformation { get; }

        /// <summary>
        /// Запустить задачу на выполнение синхронно.
        /// </summary>
        /// <param name="task">task</param>
        public abstract BizTask RunTask(BizTask task);

        /// <summary>
        /// Запустить задачу на выполнение асинхронно.
        /// </summary>
        /// <param name="task">task</param>
        /// <returns>Объект для доступа к состоянию.</returns>
        public abstract BpExecuteState RunTaskAsync(BizTask task);


        /// <summary>
        /// Запросить состояние выполняемой или выполнениой задачи по Id.
        /// </summary>
        /// <param name="taskId">Идентификатор задачи</param>
        /// <returns>Состояние выполняемой или выполнениой задачи</returns>
        public abstract BizTask GetTaskStatus(Guid taskId);

        /// <summary>
        /// Прервать задачу.
        /// </summary>
        /// <param name="taskGuid">Идентификатор задачи</param>
        public abstract void AbortTask(Guid taskGuid);

        /// <summary>
        /// Перезапустить задачу.
        /// </summary>
        /// <param name="task"></param>
        public abstract void RestartTask(BizTask task);

        /// <summary>
        /// Прервать и удалить задачу.
        /// </summary>
        /// <param name="task"></param>
        public abstract void AbortAndRemoveTask(BizTask task);

        /// <summary> Получить контекст для клиента </summary>
        public abstract ContextData GetContextData();

        ///<summary>Очистить данные задачи</summary>
        public abstract void CleanUpTask(Guid taskId);

        /// <summary>
        /// Послать сообщение задаче.
        /// </summary>        
        public abstract SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg);

        /// <summary>
        /// Получить количество выполняемых тасков.
        /// </summary>
        /// <returns>Количество выполняемых тасков.</returns>
        public abstract int GetExecutingCount();

        /// <summary>
        /// Проверка подчиненной задачи на сериализацию.
        /// </summary>
        protected abstract BizTask ExecuteSubsequentTaskInternal(BizTask task);

        /// <summary>
        /// Сохранение задачи в БД.
        /// </summary>
        public abstract void SaveTaskInDatabase(BizTask task);

        /// <summary>
        /// Получение всех задач из БД.
        /// </summary>
        /// <param name="serverId">Id сервера</param>
        public abstract List<BizTask> GetAllTaskFromDatabase(string serverId);

        /// <summary>
        /// Очищение очереди задач
        /// </summary>
        /// <param name="clientWaitData">Информация о ожидаемом клиенте</param>
        public abstract void ClearQueue(BpClientWaitData clientWaitData);

        #region Методы исполнения задач

        /// <summary>
        /// Проверка подчиненной задачи на сериализацию.
        /// </summary>
        internal BizTask ExecuteSubsequentTask(BizTask task)
        {
            // This wrapper lets code in this assembly reach the protected
            // ExecuteSubsequentTaskInternal without making it public. It returns whatever task the
            // subclass returns.
            return ExecuteSubsequentTaskInternal(task);
        }

        /// <summary>
        /// Builds a readable thread name for an asynchronous task, preferring the task's own
        /// description.
        /// </summary>
        protected string GetAsyncThreadName(BizTask task)
        {
            string taskDescription = task.GetTaskDescription();

            // A null, empty or whitespace-only description falls back to the type id and task id.
            // For example, TaskTypeId "RecordingStartServerTask" gives "RecordingStartServerTask
            // (<task Id>)".
            if(string.IsNullOrWhiteSpace(taskDescription))
            {
                taskDescription = task.TaskTypeId + " (" + task.Id + ")";
            }
            
            // The description, or its fallback, becomes argument zero of the localized
            // AsyncTaskThreadName format string.
            return string.Format(TaskResources.AsyncTaskThreadName, taskDescription);
        }

        #endregion
    }
}
