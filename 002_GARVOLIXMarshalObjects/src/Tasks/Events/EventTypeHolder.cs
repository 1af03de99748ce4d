/*
 * Process-wide registry that maps event type ids to EventDataBase subclasses and builds a fresh
 * event object from an id. Registration checks the id and type before storing them, and
 * GetEventInstance reads the stored type back and instantiates it.
 */
using System;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Events
{
    public class EventTypeHolder : GenericSimpleHolder<string, Type>
    {
        public static readonly EventTypeHolder Instance = new EventTypeHolder();

        private EventTypeHolder() : base(readOnly: false, createValueIfMiss: true)
        { }

        #region methods

        public void RegisterEventType(string eventTypeId, Type eventType)
        {
            // Rejects an empty id, a null type, or a type not derived from EventDataBase.
            // EventDataBase itself is also refused, because IsSubclassOf is false for the same
            // type.
            if (string.IsNullOrEmpty(eventTypeId) || eventType == null || !eventType.IsSubclassOf(typeof (EventDataBase)))
            {
                throw new InvalidOperationException(string.Format(Exceptions.ExceptionsResources.HolderCannotAddElement, eventTypeId, GetType()));
            }

            SetValue(eventTypeId, eventType);
        }

        public EventDataBase GetEventInstance(string eventTypeId)
        {
            // Activator.CreateInstance needs a public parameterless constructor on the registered
            // type, and every call returns a new object.
            return Activator.CreateInstance(GetValue(eventTypeId)) as EventDataBase;
        }

        #endregion

    }
}
