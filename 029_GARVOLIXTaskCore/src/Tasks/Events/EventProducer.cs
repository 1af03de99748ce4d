/*
 * Delivers events to every subscribed consumer, either at once through ProduceEvent or by queuing
 * them for a recurrent background task that runs Produce. The enqueue methods and Produce share
 * the queue under a lock on the queue itself. Produce takes one event at a time under that lock
 * and delivers it after releasing it, so threads adding events are not held up while consumers
 * run. Subscribe hands the shared consumer set to an EventSubscription, and delivery always works
 * on a snapshot of that set. The private constructor and the static Instance make a single shared
 * producer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.Tasks.Events
{
    public class EventProducer
    {
        private readonly RecurrentTask _produceEventsTask;

        private const int PRODUCE_INTERVAL = 250; // интервал запуска потока рассылки

        private readonly HashSet<IEventConsumer> _consumers = new HashSet<IEventConsumer>();
        private readonly Queue<EventDataBase> _eventQueue = new Queue<EventDataBase>();

        private EventProducer()
        {
            _produceEventsTask = new RecurrentTask(PRODUCE_INTERVAL, Produce, "Event producer: produce events thread", true);
        }

        public void Start()
        {
            _produceEventsTask.Start();
        }

        /// <summary>
        /// EnqueueEvent - метод добавляет событие в очередь
        /// </summary>
        /// <param name="e">Событие</param>
        public void EnqueueEvent(EventDataBase e)
        {
            // потокобезопасный вход в критическую секцию
            bool locklock = false;
            try
            {
                // The lockTaken form of Monitor.Enter lets the finally block release the lock only
                // if it was actually acquired.
                Monitor.Enter(_eventQueue, ref locklock);

                // добавляем событие в очередь
                _eventQueue.Enqueue(e);
            }
            finally
            {
                if (locklock)
                    Monitor.Exit(_eventQueue);
            }
        }

        /// <summary>
        /// EnqueueEvents - метод добавляет в очередь список событий
        /// </summary>
        /// <param name="events">Cписок событий</param>
        public void EnqueueEvents(IEnumerable<EventDataBase> events)
        {
            // потокобезопасный вход в критическую секцию
            bool locklock = false;
            try
            {
                // The whole batch is enqueued under one lock, so events from other threads cannot
                // fall between its items, and Produce sees either all of the batch or none of it.
                Monitor.Enter(_eventQueue, ref locklock);

                // добавляем каждое событие в очередь
                foreach (var ev in events)
                {
                    _eventQueue.Enqueue(ev);
                }
            }
            finally
            {
                if (locklock)
                    Monitor.Exit(_eventQueue);
            }
        }

        public EventSubscription Subscribe(IEventConsumer consumer)
        {
            return new EventSubscription(_consumers, consumer);
        }

        /// <summary>
        /// ProduceEvent - метод рассылки одного события
        /// </summary>
        public void ProduceEvent(EventDataBase eventData)
        {
            // ToList takes a snapshot, so the consumer set can change during delivery without
            // breaking the loop. A consumer that throws stops delivery to the remaining consumers,
            // and the exception reaches the caller.
            foreach (var consumer in _consumers.ToList()) // разошлем всем потребителям событий
            {
                consumer.ConsumeEvent(eventData);
            }
        }

        /// <summary>
        /// ProduceEvents - метод рассылки списка событий
        /// </summary>
        /// <param name="eventList">Список событий</param>
        public void ProduceEvents(IEnumerable<EventDataBase> eventList)
        {
            // Events go out in order, each one to every consumer before the next one starts.
            foreach (var eventData in eventList)
            {
                ProduceEvent(eventData);
            }
        }
        private void Produce()
        {
            bool locklock;
            // Runs until the queue is empty, so one run delivers everything queued before it,
            // including events added while it runs.
            while (true)
            {
                EventDataBase eventData = null;

                // потокобезопасный вход в критическую секцию
                locklock = false;
                try
                {
                    Monitor.Enter(_eventQueue, ref locklock);

                    if (_eventQueue.Count == 0)
                        break;

                    // Only one event is dequeued per lock hold, so delivery itself happens outside
                    // the lock.
                    eventData = _eventQueue.Dequeue();
                }
                finally
                {
                    if (locklock)
                        Monitor.Exit(_eventQueue);
                }

                // поочередно рассылаем сообщения потребителям
                ProduceEvent(eventData);
            }
        }

        /// <summary>
        /// Created when the type is initialised; the private constructor makes this the only
        /// instance.
        /// </summary>
        public static readonly EventProducer Instance = new EventProducer(); // singleton instance
    }
}
