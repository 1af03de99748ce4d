/*
 * Callback contract through which a client node is handed error messages.
 */
namespace GARVOLIX.TaskClient.Core.Tasks
{
    using GARVOLIX.MarshalObjects.Tasks.Messages;

    public interface IClientNodeMessageHandler
    {
        void OnError(MessageBase message);
    }
}
