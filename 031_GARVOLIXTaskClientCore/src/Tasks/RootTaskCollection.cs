/*
 * Keeps root tasks keyed by their Id and hands out status clones of them under the base holder's
 * read lock. AddTaskTask wraps each root task in a RootTaskData. GetClonedTasks and OfTypeCloned
 * read those wrappers: the first skips tasks that CollectIfNeeded rejects, and the second matches
 * the exact runtime type.
 */
using System;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.TaskClient.Core.Tasks
{
    public class RootTaskCollection : GenericSimpleHolder<Guid,RootTaskData>
    {
        public RootTaskCollection() : base(true, true) { }

        public void AddTaskTask(BizTask task)
        {
            // Only root tasks are accepted, and a non-root task throws before the collection
            // changes.
            if (!task.IsRoot)
                throw new InvalidOperationException();

            SetValue(task.Id, new RootTaskData(task));
        }

        public void RemoveRootTask(Guid taskId)
        {
            Remove(taskId);
        }

        public RootTaskData GetData(Guid taskId)
        {
            return GetValue(taskId);
        }

        public List<BizTask> GetClonedTasks()
        {
            var retVal = new List<BizTask>();

            // The read lock covers only the walk and the cloning; the returned list is newly built
            // and stays usable after the lock is released.
            using (MarshalObjects.MethodCallService.ReaderWriterLockService.GetReader(_lock))
            {
                foreach (var data in _collection.Values)
                {
                    var collected = data.CollectIfNeeded();

                    if (collected != null)
                        retVal.Add(collected);
                }
            }

            return retVal;
        }

        public int GetCount()
        {
            using (MarshalObjects.MethodCallService.ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.Count;
            }
        }

        public IEnumerable<T> OfTypeCloned<T>() where T : BizTask
        {
            var retVal = new List<T>();

            using (MarshalObjects.MethodCallService.ReaderWriterLockService.GetReader(_lock))
            {
                // IsOfType compares exact types, so a subclass of T is not returned, and null
                // clones are dropped before the cast.
                retVal.AddRange(_collection.Values.Where(pData => pData.IsOfType<T>())
                    .Select(pData => pData.Collect()).Where(bp => bp != null).Select(bp => (T) bp));
            }

            return retVal;
        }
    }

    public class RootTaskData
    {
        public BizTask Task;

        public RootTaskData(BizTask task)
        {
            Task = task;
        }

        public BizTask CollectIfNeeded()
        {
            // A null result here is how GetClonedTasks skips the task.
            return Task.TrackMode.HasTrackOrLog()
                ? Task.Clone(BpCloneContext.Status)
                : null;
        }

        public bool IsOfType<T>() where T : BizTask
        {
            return Task.GetType() == typeof(T);
        }

        public BizTask Collect()
        {
            return Task.Clone(BpCloneContext.Status);
        }
    }

}
