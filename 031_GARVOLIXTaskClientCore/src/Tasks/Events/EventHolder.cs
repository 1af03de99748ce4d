/*
 * Keeps one process-wide queue of task events. Local events and events pulled from servers are
 * appended under a lock, and ConsumeEvents returns everything queued and empties the queue in one
 * step. It also remembers, per server id, the time limit to send with the next event request: it
 * starts at DateTime.MinValue and is replaced by the value each server reply carries.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;

namespace GARVOLIX.TaskClient.Core.Tasks.Events
{
    public class EventHolder
    {
        public static readonly EventHolder Instance = new EventHolder();

        private readonly List<EventDataBase> _collection = new List<EventDataBase>();
        private readonly Object _lock = new Object();

        private readonly Dictionary<string, DateTime> _serverTimeMark = new Dictionary<string, DateTime>();

        private EventHolder() { }

        public void AddEvent(EventDataBase eventData)
        {
            lock (_lock)
            {
                _collection.Add(eventData);
            }
        }

        public List<EventDataBase> ConsumeEvents()
        {
            lock (_lock)
            {
                // Copy and clear happen under the same lock, so each queued event is returned by
                // exactly one ConsumeEvents call.
                var events = new List<EventDataBase>(_collection);
                _collection.Clear();
                return events;
            }
        }

        public DateTime AcquireServerRequestLimit(string serverId)
        {
            // A server not seen before is recorded with DateTime.MinValue, and that value is
            // returned as its first limit.
            if (!_serverTimeMark.TryGetValue(serverId, out var mark))
            {
                _serverTimeMark.Add(serverId, DateTime.MinValue);
                return DateTime.MinValue;
            }
            return mark;
        }

        public void UpdateWithServerEvents(
            string serverId, List<Byte[]> eventList, DateTime nextRequestLimit)
        {
            _serverTimeMark[serverId] = nextRequestLimit;

            // Events are deserialized and tagged with their server before the lock is taken, so
            // the lock is held only for the appends.
            List<EventDataBase> events = new List<EventDataBase>(eventList.Count);
            foreach (var eventInfo in eventList)
            {
                var ev = TaskSerializer.GetObjectFromByteArray<EventDataBase>(eventInfo);
                ev.SourceServerId = serverId;
                events.Add(ev);
            }

            lock (_lock)
            {
                foreach (var eventInfo in events)
                {
                    _collection.Add(eventInfo);
                }
            } // lock
        }
    }
}
