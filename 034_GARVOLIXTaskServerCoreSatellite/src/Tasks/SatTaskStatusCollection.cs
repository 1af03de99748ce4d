using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
    /// <summary>
    /// Class whose functionality is to keep a list of TaskExecutionData objects indexed by task id.
    /// It has methods to add a task, given either as a BizTask or as a TaskExecutionData object,
    /// and to remove it.
    /// </summary>
    internal class SatTaskStatusCollection
    {
        /// <summary>
        /// Keyed by task id, so each task appears at most once.
        /// </summary>
        public Dictionary<Guid, TaskExecutionData> Tasks = new Dictionary<Guid, TaskExecutionData>();

        
        public void AddTask(BizTask task)
        {
            AddTask(new TaskExecutionData(task));
        }

        public void AddTask(TaskExecutionData ped)
        {
            // Dictionary.Add throws ArgumentException if the id is already present.
            this.Tasks.Add(ped.TaskId, ped);
        }

        public void RemoveTask(TaskExecutionData ped)
        {
            // Removing an id that is absent does nothing and does not throw.
            this.Tasks.Remove(ped.TaskId);
        }        
    }
}
