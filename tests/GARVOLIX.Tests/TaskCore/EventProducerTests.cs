/*
 * Checks that EventProducer delivers queued events to subscribers and stops once their
 * subscription is disposed. Delivery is awaited with SpinUntil for up to 5 s rather than checked
 * at once, so events need not be handed over on the enqueueing thread; the consumer's queue is
 * concurrent for the same reason.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using Xunit;
using EventDataBase = GARVOLIX.MarshalObjects.Tasks.Events.EventDataBase;

namespace GARVOLIX.Tests.TaskCore
{
    public class EventProducerTests
    {
        private class Consumer : IEventConsumer
        {
            public readonly ConcurrentQueue<EventDataBase> Received = new ConcurrentQueue<EventDataBase>();

            public void ConsumeEvent(EventDataBase eventData)
            {
                Received.Enqueue(eventData);
            }
        }

        [Fact]
        public void QueuedEventReachesSubscribersUntilTheyUnsubscribe()
        {
            var consumer = new Consumer();
            var subscription = EventProducer.Instance.Subscribe(consumer);
            EventProducer.Instance.Start();

            var sent = new NodeStateChanged("srv-1", false);
            EventProducer.Instance.EnqueueEvent(sent);
            Assert.True(SpinWait.SpinUntil(() => consumer.Received.Contains(sent), 5000));

            subscription.Dispose();
            var late = new NodeStateChanged("srv-1", true);
            EventProducer.Instance.EnqueueEvent(late);
            // Absence can only be seen after a wait, so the late event gets a fixed second in
            // which it would have arrived had the subscription still been live.
            Thread.Sleep(1000);
            Assert.DoesNotContain(late, consumer.Received);
        }
    }
}
