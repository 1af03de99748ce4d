using System;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Хранилище выполняющихся серверных задач. Потокобезопасный класс.
    /// </summary>
    public class ServerTaskMetadataHolder : GenericSimpleHolder<Guid, ServerTaskMetadata>
    {
        public ServerTaskMetadataHolder() : base(false, false)
        {
        }

        /// <summary>
        /// Создать и добавить в коллекцию задачу. A child task whose parent runs here gets a
        /// cancellation source linked to the parent's.
        /// </summary>
        public ServerTaskMetadata AddTask(BizTask task, bool isAsync, SatelliteMetadata satellite = null)
        {
            ServerTaskMetadata parent = null;
            if (task.ParentTask != null)
            {
                TryGetValue(task.ParentTask.Id, out parent);
            }

            var tm = new ServerTaskMetadata(task, isAsync, parent, satellite);
            SetValue(task.Id, tm);
            return tm;
        }

        /// <summary>
        /// Удалить из коллекции задачу. An unknown id is ignored, so removing twice is harmless.
        /// </summary>
        public void RemoveTask(Guid taskId)
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                ServerTaskMetadata result;
                if (_collection.TryGetValue(taskId, out result))
                {
                    result.Dispose();
                    _collection.Remove(taskId);
                }
            }
        }

        /// <summary>
        /// Прервать указанную задачу. False for an unknown id, so the dispatcher falls back to the
        /// satellites.
        /// </summary>
        public bool CancelTask(Guid taskId)
        {
            ServerTaskMetadata task;
            if (TryGetValue(taskId, out task))
            {
                return task.CancelTask();
            }
            return false;
        }

        public SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg)
        {
            ServerTaskMetadata meta;
            if (!TryGetValue(taskId, out meta))
                return SendTaskMsgResult.NotFound;
            return meta.SendMessage(msg);
        }

        /// <summary>
        /// The task as it is now, or null when it is not executing on this node.
        /// </summary>
        public BizTask GetTask(Guid taskId)
        {
            ServerTaskMetadata meta;
            return TryGetValue(taskId, out meta) ? meta.Task : null;
        }

        public int GetExecutingCount()
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.Count;
            }
        }
    }
}
