/*
 * Registry that maps remote message type ids to handler instances.
 * RemoteMessageBase.ReadMessageList uses GetHandler to pick the handler and message factory for
 * each entry in a buffer. Handlers are registered as instances, or as types created once through a
 * parameterless constructor. An empty id, a null handler, or a type not implementing
 * IMessageHandler is rejected with InvalidOperationException.
 */
using System;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks.Messages.Servers;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.Servers
{
    public class RemoteMessageHandlerHolder : GenericSimpleHolder<string, IMessageHandler>
    {
        public RemoteMessageHandlerHolder() : base(false, true)
        { }

        public void RegisterHandler(string messageTypeId, Type handlerType)
        {
            if (string.IsNullOrEmpty(messageTypeId) || handlerType == null || !handlerType.ImplementsInterface(typeof(IMessageHandler)))
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.HolderCannotAddElement, messageTypeId, GetType()));

            // The created handler is stored once and reused for every message of this type.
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
