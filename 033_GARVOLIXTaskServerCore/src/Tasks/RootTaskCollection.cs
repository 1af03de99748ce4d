using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Root tasks executing on this server, by task id. Потокобезопасный класс.
    /// </summary>
    public class RootTaskCollection : GenericSimpleHolder<Guid, BizTask>
    {
        public RootTaskCollection() : base(false, false) { }

        public void AddRootTask(BizTask task)
        {
            // Only top-level tasks are held here.
            if (!task.IsRoot)
                throw new InvalidOperationException();

            SetValue(task.Id, task);
        }

        public void RemoveRootTask(Guid taskId)
        {
            Remove(taskId);
        }

        public int GetCount()
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.Count;
            }
        }

        /// <summary>
        /// Copies of the root tasks whose status can be asked for (tracked or logged, monitored or
        /// requestable). The copies are made under the read lock; the live tasks are not handed out.
        /// </summary>
        public List<ExecutingTaskData> GetClonedTasks()
        {
            var retVal = new List<ExecutingTaskData>();

            using (ReaderWriterLockService.GetReader(_lock))
            {
                foreach (var task in _collection.Values)
                {
                    var data = new ExecutingTaskData(task.Clone(BpCloneContext.Status));
                    if (data.IsAskable)
                        retVal.Add(data);
                }
            }

            return retVal;
        }
    }
}
