namespace GARVOLIX.MarshalObjects.Tasks.Messages
{
    /// <summary>
    /// Interface to designate an class as one that handles messages
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// This method will be called in order for the handler to get the global variables set when needed for the handling of a message
        /// through a MessageBase derived class 
        /// </summary>
        /// <param name="message">The message that came in; can be used to access some of the space of the object</param>
        void SetParameters(MessageBase message);

        /// <summary>
        /// Call that invokes message handling.
        /// </summary>
        void ProcessMessage(MessageBase message);
        /// <summary>
        /// returns a clean instance of the message, to avoid the back and forth passing of the object
        /// </summary>
        MessageBase GetNewInstance();
    }
}
