using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.Events;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.TaskServer.Core.Tasks.Events
{
    /// <summary>
    /// Хранилище событий. В этом классе уже будут известны имена спутников,
    /// которых задачи или клиенты могут попросить предоставить им список событий.
    /// Чтобы не заботиться о синхронизации спутников, один и тот же имя сервера
    /// можно использовать в запросах и для синхронизации событий. События,
    /// уже полученные локальными обработчиками, можно не отправлять! Список
    /// событий должен помещаться в сетевой пакет WCF.
    /// </summary>
    public class EventHolder
    {
        #region see also

        /// <summary>
        /// Контейнер для хранения записей о событиях, поступающих от спутников
        /// </summary>
        private readonly EventCollection _collection = new EventCollection();

        /// <summary>
        /// Guards _collection only; _satelliteTimeMarks is read and written outside this lock.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Словарь "имя спутника - время последней синхронизации с ним"
        /// </summary>
        protected readonly Dictionary<string, DateTime> _satelliteTimeMarks = new Dictionary<string, DateTime>();

        /// <summary>
        /// Интервал по умолчанию (мс), с которым устаревшие события удаляются из памяти.
        /// </summary>
        protected const int CleanUpMemoryInterval = 60 * 1000;

        /// <summary>
        /// Created in Start and required by RemoveOldEventsFromMemory for the clean-up threshold.
        /// </summary>
        protected RecurrentTask _cleanUpMemoryTask;
        #endregion

        #region Public property

        private static EventHolder _instance;

        /// <summary>
        /// Instance
        /// </summary>
        public static EventHolder Instance
        {
            get
            {
                return _instance;
            }

            // Only the first non-null assignment takes effect; later assignments are ignored.
            set
            {
                if (_instance == null)
                {
                    _instance = value;
                }
            }
        }
        #endregion

        #region Public event and delegate method

        protected bool _isStarted;
        #endregion

        #region Public methods

        public virtual void Start()
        {
            int cleanInterval = CleanUpMemoryInterval;

            MainServerConfigurationSection configSection = MainServerConfigurationSection.GetSection("mainserver.settings");
            // A configured interval is used only between one minute and one hour inclusive;
            // anything else keeps the one-minute default. The null test is on TaskStatusHolder but
            // EventHolder is what is read.
            if (configSection != null && configSection.TaskStatusHolder != null &&
                configSection.EventHolder.CleanUpMemoryInterval >= CleanUpMemoryInterval &&
                configSection.EventHolder.CleanUpMemoryInterval <= 60 * 60000)
            {
                cleanInterval = configSection.EventHolder.CleanUpMemoryInterval;
            }

            // Each run removes events older than the previous run's time, so an event stays in
            // memory between one and two intervals.
            _cleanUpMemoryTask = new RecurrentTask(cleanInterval, RemoveOldEventsFromMemory, "EventHolder clean up memory", true);
            _cleanUpMemoryTask.Start();
            _isStarted = true;
        }

        public void Stop()
        {
            // Stop before Start does nothing, and repeated Stop calls are harmless.
            if (_isStarted)
            {
                _cleanUpMemoryTask.Stop();
            }
            _isStarted = false;
        }

        /// <summary>
        /// Помещает событие в регистратор событий и в коллекцию событий
        /// </summary>
        /// <param name="eventData">Событие.</param>
        public virtual void RaiseEvent(EventDataBase eventData)
        {
            // server events are not kept in the holder, but all events are enqueued
            if (!(eventData is ServerEventDataBase))
            {
                // Server events are only enqueued; they are never stored, so peers never receive
                // them from GetEvents.
                AddEventToHolder(eventData);
            }
            
            EventProducer.Instance.EnqueueEvent(eventData);
        }

        /// <summary>
        /// Сохраняет событие в соллекции
        /// </summary>
        /// <param name="eventData">Событие.</param>
        protected void AddEventToHolder(EventDataBase eventData)
        {
            // Serialization is done before taking the write lock so the lock is held only for the
            // insert.
            byte[] serializedEventData = TaskSerializer.GetByteArrayFromObject(eventData);
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                _collection.AddEvent(eventData,serializedEventData);
            }
        }

        /// <summary>
        /// Возвращает события от одного пирового сервера, произошедшие с заданного
        /// момента. Также возвращает время, которое можно запомнить для следующего
        /// обращения.
        /// </summary>
        /// <returns>События и время для следующего запроса.</returns>
        public Result GetEvents(DateTime limit)
        {
            // A first request carrying MinValue gets no backlog: the limit becomes now, so only
            // events stamped from this instant on could match.
            if (limit <= DateTime.MinValue)
            {
                limit = DateTime.UtcNow;
            }
            
            using (ReaderWriterLockService.GetReader(_lock))
            {
                List<byte[]> result = new List<byte[]>();
                LinkedListNode<EventCollection.Item> current = _collection.Events.First;
                // The walk stops at the first item older than the limit, which is correct only
                // while the list stays newest first.
                while (current != null && current.Value.RaiseDate >= limit)
                {
                    result.Add(current.Value.SerializedEventData);
                    current = current.Next;
                }
                // Reversing gives the caller the events oldest first.
                result.Reverse();
                // The next limit is taken while the read lock is still held, so no event can be
                // added between the walk and this timestamp.
                return new Result(result, DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Удалят устаревшие события из памяти сервера по истечении некоторого интервала
        /// </summary>
        protected void RemoveOldEventsFromMemory()
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                _collection.RemoveFromMemoryTime = _cleanUpMemoryTask.GetPreviousIterationTime();
                // Trims from the oldest end until an item is at or after the threshold; an empty
                // list ends the loop.
                while (_collection.Events.Last != null && _collection.Events.Last.Value.RaiseDate < _collection.RemoveFromMemoryTime)
                {
                    _collection.Events.RemoveLast();
                }
            }
        }

        public virtual DateTime AcquireSatelliteRequestLimit(string satelliteName)
        {
            DateTime limit;
            // An unknown satellite is recorded with MinValue, which GetEvents treats as "from
            // now".
            if (!_satelliteTimeMarks.TryGetValue(satelliteName, out limit))
            {
                _satelliteTimeMarks.Add(satelliteName, DateTime.MinValue);
                return DateTime.MinValue;
            }
            return limit;
        }

        public virtual void UpdateWithSatelliteEvents(string satelliteName, List<byte[]> eventList, DateTime nextRequestLimit)
        {
            // The time mark is moved forward before the events are deserialized, so if
            // deserialization throws, that batch is not requested again.
            _satelliteTimeMarks[satelliteName] = nextRequestLimit;
            var collectionItems = new List<EventCollection.Item>(eventList.Count);
            List<EventDataBase> events = new List<EventDataBase>(eventList.Count);
            
            foreach (byte[] serializedEventData in eventList)
            {
                EventDataBase eventData = TaskSerializer.GetObjectFromByteArray<EventDataBase>(serializedEventData);
                events.Add(eventData);
                // Like local events, server events from a satellite are enqueued but not stored.
                if (!(eventData is ServerEventDataBase))
                {
                    collectionItems.Add(new EventCollection.Item(eventData, serializedEventData));
                }
            }
            
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                foreach (var collectionItem in collectionItems)
                {
                    // Items are added in the order received, so each is pushed to the front and
                    // gets a fresh local RaiseDate, not the satellite's time.
                    _collection.AddEvent(collectionItem);
                }
            }

            // if we don't want to generate some events - need to exclude it from "events" list before enqueueing
            EventProducer.Instance.EnqueueEvents(events);
        }

        public virtual void UpdateSatelliteTimeMarks(string satelliteName, DateTime nextRequestLimit)
        {
            _satelliteTimeMarks[satelliteName] = nextRequestLimit;
        }
        #endregion

        #region Public struct

        /// <summary>
        /// Результат запроса к оперативному хранилищу событий от имени одного
        /// спутника.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// события, произошедшие с предыдущего запроса
            /// </summary>
            public List<byte[]> EventList;

            /// <summary>
            /// время, которое следует сохранить для следующего запроса
            /// </summary>
            public DateTime NextRequestLimit;

            public Result(List<byte[]> eventList, DateTime nextRequestLimit)
            {
                EventList = eventList;
                NextRequestLimit = nextRequestLimit;
            }
        }
        #endregion

        public EventHolder()
        {
        }
    }
}
