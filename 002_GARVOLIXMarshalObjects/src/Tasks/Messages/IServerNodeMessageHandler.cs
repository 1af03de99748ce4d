namespace GARVOLIX.MarshalObjects.Tasks.Messages
{
    /// <summary>
    /// Message handler on the server node side of node-to-node messaging: besides filling and
    /// processing a message it is told when its message was not sent (the node was inactive) or
    /// when sending it failed.
    /// </summary>
    public interface IServerNodeMessageHandler : IMessageHandler
    {
        /// <summary>
        /// The message was not sent because the node it was meant for is not active.
        /// </summary>
        void OnSkip(MessageBase message);

        /// <summary>
        /// Sending the message or processing the node's answer failed.
        /// </summary>
        void OnError(MessageBase message);
    }
}
