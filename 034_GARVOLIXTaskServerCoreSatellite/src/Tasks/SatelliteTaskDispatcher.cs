namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
    using System;
    using System.Collections.Generic;
	using GARVOLIX.MarshalObjects.Tasks;
	using GARVOLIX.TaskServer.Core.Tasks;

	/// <summary>
	/// Class whose functionality is to dispatch tasks.
	/// </summary>
	public class SatelliteTaskDispatcher : ServerTaskDispatcher
    {
        private BpRunningNode _nodeInformation;
        private readonly string _nodeName;

        public override BpRunningNode NodeInformation { get { return this._nodeInformation; } }

        /// <param name="nodeName">The name the main server knows this satellite by (its server id).</param>
        public SatelliteTaskDispatcher(string nodeName = null)
        {
            this._nodeName = nodeName;
        }

        /// <summary>
        /// Starts ServerTaskDispatcher and SatTaskStatusHolder.
        /// </summary>
        /// <param name="executedTaskRepository">Executed task repository.</param>
        public override void Start(IExecutedTaskRepository executedTaskRepository)
        {
            // Set before base.Start so that NodeInformation is available while the base class
            // starts up.
            this._nodeInformation = new BpRunningNode(BpRunningNode.Type.Satellite, this._nodeName);

            base.Start(executedTaskRepository);
            // The holder starts after the base class because its collector immediately queries
            // this dispatcher's executing tasks.
            SatTaskStatusHolder.Instance.Start(this);
        }		

        /// <summary>
        /// Returns count of executing tasks.
        /// </summary>
        /// <returns>Count of executing tasks.</returns>
        public int GetExecutingTaskCount()
        {
            return _rootTasks.GetCount();
        }

        /// <summary>
        /// Completes a root task execution.
        /// If it has no tracking or logging and it's not a client-server task, it's removed.
        /// Else it's added to SatTaskStatusHolder to keep in memory until is requested or time out is fired.
        /// </summary>
        /// <param name="task">Completed task.</param>
        protected override void CompleteRootTaskExecution(BizTask task) 
        {
            // Client-server tasks are kept even without track or log, so that a waiting client can
            // still fetch the result.
            Boolean hasTrackingCircuit = task.TrackMode.HasTrackOrLog() || task is IClientServerBizTask;

            if (hasTrackingCircuit) {
                // AddToCompleted also removes the task from the root collection, so neither branch
                // leaves the task there.
                SatTaskStatusHolder.Instance.AddToCompleted(task);
            } else {
                this.RemoveTaskFromRootCollection(task.Id);
            }
        }

		/// <summary>
		/// The satellite keeps no persistent storage: saving does nothing and loading always
		/// returns an empty list.
		/// </summary>
		public override void SaveTaskInDatabase(BizTask task)
		{
			
		}

		public override List<BizTask> GetAllTaskFromDatabase(string serverId)
		{
			return new List<BizTask>();
		}

		public override void RestartTask(BizTask task)
		{
			throw new NotImplementedException();
		}


		public override void ClearQueue(BpClientWaitData clientWaitData)
		{
			throw new NotImplementedException();
		}		
	}
}
