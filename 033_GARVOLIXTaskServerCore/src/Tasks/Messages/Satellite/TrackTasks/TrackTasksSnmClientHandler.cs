using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks
{
	/// <summary>
	/// Processor of track tasks messages. Server node side.
	/// </summary>
	public class TrackTasksSnmClientHandler : IServerNodeMessageHandler, MarshalObjects.Tasks.Messages.IMessageHandler
	{
		/// <summary>
		/// Augments messages with awaited task ids and last time mark for server cache optimization
		/// </summary>
		/// <param name="message">Message to update</param>
		public void SetParameters(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			TrackTasksServerNodeMessage taskMessage = (TrackTasksServerNodeMessage)message;
			// Sends the node's last time mark so the server returns only tasks completed after it.
			taskMessage.LimitOfCompletedOnServer = SatelliteTaskStatusCache.Instance.GetTimeMarkToSendMessage(taskMessage.NodeName);
			taskMessage.AwaitedTasks = NonImmediateTaskSender.Instance.GetAwaitedTasks(taskMessage.NodeName);
		}
		/// <summary>
		/// Updates task status cache of the node and its executing task count
		/// </summary>
		/// <param name="message">Message to process</param>
		public void ProcessMessage(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			TrackTasksServerNodeMessage taskMessage = (TrackTasksServerNodeMessage)message;
			// The cache is updated before the executing count; the count is only stored for nodes
			// already known to SatelliteHolder.
			SatelliteTaskStatusCache.Instance.UpdateCache(taskMessage.NodeName, taskMessage.SerializedTasks, taskMessage.NextLimitOfCompletedOnServer);

			SatelliteMetadata satellite;
			// An unknown node name is ignored here rather than added.
			if (SatelliteHolder.Instance.TryGetValue(taskMessage.NodeName, out satellite))
			{
				satellite.SetExecutingTaskCount(taskMessage.ExecutingTaskCount);
			}
		}
		/// <summary>
		/// Creates an empty instance of TrackTasksServerNodeMessage class.
		/// </summary>
		/// <returns>Empty instance of TrackTasksServerNodeMessage class</returns>
		public MarshalObjects.Tasks.Messages.MessageBase GetNewInstance()
		{
			return new TrackTasksServerNodeMessage();
		}
		/// <summary>
		/// Invoked when message is skipped
		/// </summary>
		public void OnSkip(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			TrackTasksServerNodeMessage taskMessage = (TrackTasksServerNodeMessage)message;
			// Clearing the cache when the message is skipped makes the next request start again
			// from an empty state.
			SatelliteTaskStatusCache.Instance.ClearCache(taskMessage.NodeName);
		}
		/// <summary>
		/// Invoked when message processing fails
		/// </summary>
		public void OnError(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			TrackTasksServerNodeMessage taskMessage = (TrackTasksServerNodeMessage)message;
			// On failure the cache is cleared too, so partial or stale data is not kept for this
			// node.
			SatelliteTaskStatusCache.Instance.ClearCache(taskMessage.NodeName);
		}
	}
}
