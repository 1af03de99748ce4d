using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.LogTasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Database store of executed (completed and tracked) tasks, keyed by task id.
    /// </summary>
    public interface IExecutedTaskRepository
    {
        void CreateOrUpdateCommand(MarshalExecutedTask mEntity);

        /// <summary>
        /// Serialized task trees of the tasks executed from limit up to topLimit, by task id.
        /// </summary>
        Dictionary<Guid, byte[]> GetTrackedTasksFromDb(DateTime limit, DateTime topLimit);

        void Delete(Guid taskId);

        /// <summary>
        /// The earliest task executed before topLimit, or null when there is none.
        /// </summary>
        Tuple<Guid, byte[]> GetFirstOrDefaultEarliestTask(DateTime topLimit);

        MarshalExecutedTask GetByTaskId(Guid taskId);

        List<MarshalExecutedTask> GetAll();
    }
}
