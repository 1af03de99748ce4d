using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Messages;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents
{
	/// <summary>
	/// Processor of get events messages. Server node side.
	/// </summary>
	public class GetEventsSnmClientHandler : MarshalObjects.Tasks.Messages.IMessageHandler
	{
		/// <summary>
		/// Augments message with the last event time mark received from the node.
		/// </summary>
		/// <param name="message">Message to update</param>
		public void SetParameters(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			GetEventsServerNodeMessage taskMessage = (GetEventsServerNodeMessage)message;
			// The limit is taken per node name, so each satellite is tracked from its own last
			// time mark.
			taskMessage.LimitOfRaisedOnServer = EventHolder.Instance.AcquireSatelliteRequestLimit(taskMessage.NodeName);
		}
		/// <summary>
		/// Updates event holder with the events received from the node.
		/// </summary>
		/// <param name="message">Message to process</param>
		public void ProcessMessage(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			GetEventsServerNodeMessage taskMessage = (GetEventsServerNodeMessage)message;
			// The node's next limit is passed along with its events so the holder can advance that
			// node's mark.
			EventHolder.Instance.UpdateWithSatelliteEvents(taskMessage.NodeName, taskMessage.EventList, taskMessage.NextLimitOfRaisedOnServer);
		}
		/// <summary>
		/// Creates an empty instance of GetEventsServerNodeMessage class.
		/// </summary>
		/// <returns>Empty instance of GetEventsServerNodeMessage class</returns>
		public MarshalObjects.Tasks.Messages.MessageBase GetNewInstance()
		{
			return new GetEventsServerNodeMessage();
		}
	}
}
