/*
 * Handles GetPerimeterNodeMessage on this side. Only GetNewInstance produces anything, a fresh
 * message. SetParameters, OnSkip and OnError change no state.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Messages.GetPerimeter;

namespace GARVOLIX.TaskServer.Messages.Nodes.Satellite
{
    public class GetPerimeterNodeHandler : IServerNodeMessageHandler
    {
        public void SetParameters(MessageBase message)
        {
        }

        public void ProcessMessage(MessageBase message)
        {
            // The cast throws InvalidCastException when any other message type is passed in.
            GetPerimeterNodeMessage sendConfigMessage = (GetPerimeterNodeMessage)message;
        }



        public MessageBase GetNewInstance()
        {
            return new GetPerimeterNodeMessage();
        }

        public void OnSkip(MessageBase message)
        {
            
        }

        public void OnError(MessageBase message)
        {
            
        }
    }
}
