using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents
{
	/// <summary>
	/// Processor of get events messages server side.
	/// </summary>
	public class GetEventsMessageHandler : MarshalObjects.Tasks.Messages.IMessageHandler
	{
		/// <summary>
		/// Not used.
		/// </summary>
		/// <param name="message">Message to process</param>
		public void SetParameters(MarshalObjects.Tasks.Messages.MessageBase message)
		{
		}
		/// <summary>
		/// Processes GetEventsMessage messages.
		/// </summary>
		/// <param name="message">Message to process</param>
		public void ProcessMessage(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			GetEventsMessage m = (GetEventsMessage)message;
			// The limit is the time mark the caller already holds, so only events raised after it
			// are returned.
			EventHolder.Result result = EventHolder.Instance.GetEvents(m.LimitOfRaisedOnServer);
			m.EventList = result.EventList;
			// Echoed back so the caller can send it as its next limit and avoid receiving the same
			// events twice.
			m.NextLimitOfRaisedOnServer = result.NextRequestLimit;
		}
		/// <summary>
		/// Creates an empty instance of GetEventsMessage class.
		/// </summary>
		/// <returns>Empty instance of GetEventsMessage class</returns>
		public MarshalObjects.Tasks.Messages.MessageBase GetNewInstance()
		{
			return new GetEventsMessage();
		}
	}
}
