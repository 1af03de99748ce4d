/*
 * Handles a message carrying the server's recording and pre-recording channel lists by passing
 * both to RecordingChannelServers.Instance.Update. GetNewInstance supplies a new empty message of
 * that type, and SetParameters does nothing.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskClient.RecordingChannels;

namespace GARVOLIX.TaskClient.Handlers.Messages
{
    //Получение списка камер для записи с сервера
    public class GetRecordingMessageHandler : IMessageHandler
    {
        public void SetParameters(MessageBase message)
        {
        }

        public void ProcessMessage(MessageBase message)
        {
            // The cast throws InvalidCastException if any other message type is passed.
            var msg = (MarshalObjects.Tasks.Messages.ClientServer.GetRecordingMessage) message;
            RecordingChannelServers.Instance.Update(msg.RecordingChannels, msg.PreRecordingChannels);
        }

        public MessageBase GetNewInstance()
        {
            return new MarshalObjects.Tasks.Messages.ClientServer.GetRecordingMessage();
        }
    }
}
