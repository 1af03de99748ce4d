/*
 * Abstract base for server-side event data that adds no state and passes an event type id or
 * serialized data to EventDataBase.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Events;
using System.Runtime.Serialization;

namespace GARVOLIX.TaskServer.Core.Events
{
    [Serializable]
    public abstract class ServerEventDataBase : EventDataBase
    {
        protected ServerEventDataBase(String eventTypeId)
            : base(eventTypeId)
        {
        }

        /// <summary>
        /// Subclasses chain their own SerializationInfo constructor through this one.
        /// </summary>
        protected ServerEventDataBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
