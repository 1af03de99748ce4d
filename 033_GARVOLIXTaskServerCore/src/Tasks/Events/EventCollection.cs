using GARVOLIX.MarshalObjects.Tasks.Events;
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.Core.Tasks.Events
{
    /// <summary>
    /// A collection of events kept in memory.
    /// </summary>
    public class EventCollection
    {
        #region Public field/property
        /// <summary>
        /// Если событие было порождено этим сервером, оно помещается в коллекцию сразу после создания,
        /// если событие получено от спутника, то в коллекцию помещается только то, что имеет тип, отличный от серверных событий
        /// </summary>
        public System.Collections.Generic.LinkedList<Item> Events = new System.Collections.Generic.LinkedList<Item>();

        /// <summary>
        /// Время, к которому можно удалить события из памяти 
        /// </summary>
        public DateTime RemoveFromMemoryTime;
        #endregion

        #region Public methods

        /// <summary>
        /// The item is stamped with the current UTC time as it is added.
        /// </summary>
        public void AddEvent(EventDataBase eventData, byte[] serializedEventData)
        {
            AddEvent(new Item(eventData,serializedEventData));
        }

        public void AddEvent(Item item)
        {
            // New items go to the front, so the list runs newest first; readers stop at the first
            // item older than their limit and clean-up trims from the back, both depending on this
            // order.
            Events.AddFirst(item);
            // The time is set after insertion, so callers must hold the holder's write lock for
            // the pair to appear atomic to readers.
            item.RaiseDate = DateTime.UtcNow;
        }

        #endregion

        #region Public class
        /// <summary>
        /// Запись о событии
        /// </summary>
        public class Item
        {
            /// <summary>
            /// Дата добавления события в коллекцию
            /// </summary>
            public DateTime RaiseDate;
            /// <summary>
            /// Объект события
            /// </summary>
            public EventDataBase EventData;
            /// <summary>
            /// Сериализованная версия события
            /// </summary>
            public byte[] SerializedEventData;

            public Item(EventDataBase eventData, byte[] serializedEventData)
            {
                EventData = eventData;
                SerializedEventData = serializedEventData;
            }
        }
        #endregion
    }
}
