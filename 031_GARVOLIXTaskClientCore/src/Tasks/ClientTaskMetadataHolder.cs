using System;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.TaskClient.Core.Tasks
{
    /// <summary>
    /// Хранилище запущенных серверных задач. Потокобезопасный класс
    /// </summary>
    public class ClientTaskMetadataHolder : GenericSimpleHolder<Guid, ClientTaskMetadata>
    {
        /// <summary>
        /// Holds the metadata of running tasks, keyed by task id.
        /// </summary>
        public ClientTaskMetadataHolder() : base(true, true)
        {
        }

        /// <summary>
        /// Создать и добавить в коллекцию задачу
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="isAsync">Асинхронная ?</param>
        /// <exception cref="ArgumentNullException" />
        /// <exception cref="ArgumentException" />
        public ClientTaskMetadata AddTask(BizTask task, Boolean isAsync)
        {
            ClientTaskMetadata ptm = null;
            // Only a parent that is itself running in this holder links the child's cancellation source to its own;
            // otherwise the child gets its own.
            if (task.ParentTask != null)
            {
                ptm = GetValue(task.ParentTask.Id);
            }

            var tm = new ClientTaskMetadata(task, isAsync, ptm);

            // SetValue on an existing id replaces the previous metadata without disposing it.
            SetValue(task.Id, tm);
            return tm;
        }

        /// <summary>
        /// Удалить из коллекции задачу
        /// </summary>
        /// <remarks>Дочерние задачи всех задач удаляются автоматически</remarks>
        /// <param name="taskId">Идентификатор запущенной задачи</param>
        public void RemoveTask(Guid taskId)
        {
            using (MarshalObjects.MethodCallService.ReaderWriterLockService.GetWriter(_lock))
            {
                ClientTaskMetadata result;
                // An unknown id is ignored, so removing the same task twice is harmless.
                if (_collection.TryGetValue(taskId, out result))
                {
                    result.Dispose();
                    _collection.Remove(taskId);
                }
            }
        }

        /// <summary>
        /// Прервать указанную задачу
        /// </summary>
        /// <param name="taskId">Идентификатор запущенной задачи</param>
        /// <returns>Если true - удалось прервать задачу, иначе - false</returns>
        /// <exception cref="ArgumentException" />
        public Boolean CancelTask(Guid taskId)
        {
            if (this.TryGetValue(taskId, out var task))
            {
                return task.CancelTask();
            }

            // False for unknown ids, so the dispatcher falls back to the satellites.
            return false;
        }

        internal ClientTaskMetadata GetTaskMetadata(Guid taskId)
        {
            this.TryGetValue(taskId, out var meta);
            return meta;
        }

        internal SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg)
        {
            var res = SendTaskMsgResult.NotFound;
            if (this.TryGetValue(taskId, out var meta))
            {
                res = meta.SendMessage(msg);
                // A task found locally never reports TaskNotFound, so the dispatcher does not
                // search the caches for it as well.
                if (res == SendTaskMsgResult.NotFound)
                    res = SendTaskMsgResult.NotHandled;
            }
            return res;
        }
        public Int32 GetExecutingCount()
        {
            return _collection.Count();
        }
    }

}
