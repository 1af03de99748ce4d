/*
 * Registry that maps message type ids to handler instances. A handler can be registered as an
 * instance, or as a type that is instantiated once through its parameterless constructor and then
 * stored. Both paths reject an empty id, and GetHandler returns the stored instance for an id.
 */
using System;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.Satellite
{
    public class MessageHandlerHolder : GenericSimpleHolder<string, IMessageHandler>
    {
        public MessageHandlerHolder() : base(false, true)
        {}

        public void RegisterHandler(string messageTypeId, Type handlerType)
        {
            // Besides empty ids and null types, this refuses any type that does not implement
            // IMessageHandler, before it is instantiated.
            if (string.IsNullOrEmpty(messageTypeId) || handlerType == null || !handlerType.ImplementsInterface(typeof(IMessageHandler)))
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.HolderCannotAddElement, messageTypeId, GetType()));

            // One instance is created here and shared by every later lookup of this id.
            RegisterHandler(messageTypeId, Activator.CreateInstance(handlerType) as IMessageHandler);
        }

        public void RegisterHandler(string messageTypeId, IMessageHandler handler)
        {
            if(string.IsNullOrEmpty(messageTypeId) || handler == null)
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.HolderCannotAddElement, messageTypeId, GetType()));

            SetValue(messageTypeId, handler);
        }


        public IMessageHandler GetHandler(string messageTypeId)
        {
            return GetValue(messageTypeId);
        }
    }
}
