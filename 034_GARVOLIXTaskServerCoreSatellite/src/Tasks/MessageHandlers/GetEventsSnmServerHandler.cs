/*
 * Answers a main-server request for satellite events by filling the same message object with
 * events from the global EventHolder.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks.MessageHandlers
{
	public class GetEventsSnmServerHandler : IMessageHandler
	{
		public void SetParameters(MessageBase message)
		{

		}

		public void ProcessMessage(MessageBase message)
		{
			var msg = (GetEventsServerNodeMessage)message;
			// In a satellite, EventHolder.Instance is the SatEventHolder set in
			// SatelliteStarter.InitializeTaskDispatcher; a message of another type fails at the
			// cast.
			var result = EventHolder.Instance.GetEvents(msg.LimitOfRaisedOnServer);
			msg.EventList = result.EventList;
			msg.NextLimitOfRaisedOnServer = result.NextRequestLimit;
		}

		public MessageBase GetNewInstance()
		{
			return new GetEventsServerNodeMessage();
		}
	}
}
