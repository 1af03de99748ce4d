using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
    /// <summary>
    /// Class whose functionality is to keep the collection of TaskExecutionData objects.
    /// It has one method, AddTask, which receives a TaskStatusData parameter representing a task to be added.
    /// It inserts it at the start of Tasks.
    /// </summary>
    internal class SatExecutedTaskStatusCollection
    {
        /// <summary>
        /// Newest first, because AddFirst is used. Readers stop at the first entry older than their
        /// limit, and cleanup trims from the tail.
        /// </summary>
        public LinkedList<TaskExecutionData> Tasks = new LinkedList<TaskExecutionData>();
        /// <summary>
        /// Set by the holder's cleanup to the cutoff of its latest run.
        /// </summary>
        public DateTime RemoveFromMemoryTime;

        public TaskExecutionData AddTask(TaskStatusData data)
        {
            TaskExecutionData ted = null;
            ted = new TaskExecutionData(data.Task, data.SerializedTask);                
            // Stamped at insertion in UTC. The head-insert order stays sorted by CompleteTime only
            // because every add happens under the holder's lock.
            ted.CompleteTime = DateTime.UtcNow;
            this.Tasks.AddFirst(ted);

            return ted;
        }
    }
}
