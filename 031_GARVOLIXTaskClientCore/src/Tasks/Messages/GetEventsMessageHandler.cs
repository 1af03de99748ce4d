/*
 * Carries event polling for one node. SetParameters fills in the node's stored time limit from
 * EventHolder. ProcessMessage passes the node's events and next limit to EventHolder, which keeps
 * that limit for the following request.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.TaskClient.Core.Tasks.Events;

namespace GARVOLIX.TaskClient.Core.Tasks.Messages
{
    public class GetEventsMessageHandler : IMessageHandler
    {
        public void SetParameters(MessageBase message)
        {
            var msg = (GetEventsMessage)message;
            msg.LimitOfRaisedOnServer = EventHolder.Instance.AcquireServerRequestLimit(message.NodeName);
        }

        public void ProcessMessage(MessageBase message)
        {
            var msg = (GetEventsMessage)message;

            EventHolder.Instance.UpdateWithServerEvents(message.NodeName, msg.EventList,
                msg.NextLimitOfRaisedOnServer);
        }

        public MessageBase GetNewInstance()
        {
            return new GetEventsMessage();
        }
    }
}
