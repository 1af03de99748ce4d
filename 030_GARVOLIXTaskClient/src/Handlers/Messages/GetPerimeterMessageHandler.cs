/*
 * Handles GetPerimeterMessage by passing its perimeter to the SystemPerimeters singleton, which
 * merges it into the client's device list. SetParameters does nothing here.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.TaskClient.Handlers.Messages
{
    public class GetPerimeterMessageHandler : IMessageHandler
    {
        #region IMessageHandler Members

        public void SetParameters(MessageBase message)
        {
        }

        public void ProcessMessage(MessageBase message)
        {
            // The cast throws InvalidCastException if any other message type is passed in.
            var msg = (GetPerimeterMessage)message;

            SystemPerimeters.Instance.Update(msg.Perimeter);
        }

        public MessageBase GetNewInstance()
        {
            return new GetPerimeterMessage();
        }

        #endregion
    }
}
