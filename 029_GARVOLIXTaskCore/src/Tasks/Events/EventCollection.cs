/*
 * Keeps a newest-first list of events, each paired with its serialized body and the time it was
 * added, plus a time after which the whole collection may be dropped from memory. Both AddEvent
 * overloads end in the same path: they put an Item at the front of the list and stamp it with the
 * current UTC time.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks.Events;

namespace GARVOLIX.Task.Core.Tasks.Events
{
    /// <summary>
    /// класс, хранящий события с привязанной сериализованной версией для каждого типа событий
    /// это важно для команд WorkerVIEW, т.к. их необходимо отдавать по-разному различным типам пользователей
    /// поэтому делается попытка сохранить накрутки при сереализации, чтобы при многократной рассылке их не создавать
    /// </summary>
    public class EventCollection
    {
        /// <summary>
        /// временная метка - момент возможного удаления из памяти 
        /// </summary>
        public DateTime RemoveFromMemoryTime = DateTime.MinValue;

        public void AddEvent(EventDataBase eventData, byte[] serializedEventData)
        {
            AddEvent(new Item(eventData, serializedEventData));
        }
        public void AddEvent(Item item)
        {
            // Adding at the front keeps the list ordered newest first. RaiseDate is then
            // overwritten with the current UTC time, so any value set on the item beforehand is
            // lost.
            Events.AddFirst(item);
            item.RaiseDate = DateTime.UtcNow;
        }

        /// <summary>
        /// список событий, новые добавляются в начало
        /// </summary>
        public LinkedList<Item> Events = new LinkedList<Item>();

        public class Item
        {
            /// <summary>
            /// отметка времени генерации события
            /// </summary>
            public DateTime RaiseDate;
            /// <summary>
            /// объект - данные события
            /// </summary>
            public EventDataBase EventData;
            /// <summary>
            /// сериализованное тело события
            /// </summary>
            public byte[] SerializedEventData;

            /// <summary>
            /// RaiseDate stays at its default until the item is added through AddEvent.
            /// </summary>
            public Item(EventDataBase eventData, byte[] serializedEventData)
            {
                EventData = eventData;
                SerializedEventData = serializedEventData;
            }
        }
    }
}
