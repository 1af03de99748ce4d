/*
 * Process-wide fan-out of channel reconnect events to registered consumers. The HashSet ignores a
 * duplicate subscription.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.Channels
{
    public class ReconnectEventProducer
    {
        public static readonly ReconnectEventProducer Instance = new ReconnectEventProducer();

        private readonly HashSet<IReconnectEventConsumer> _consumers = new HashSet<IReconnectEventConsumer>();

        public void Subscribe(IReconnectEventConsumer consumer)
        {
            _consumers.Add(consumer);
        }

        public void UnSubscribe(IReconnectEventConsumer consumer)
        {
            _consumers.Remove(consumer);
        }

        public void ProduceEvent(clChannel channel)
        {
            // Iterates over a copy, so consumers may subscribe or unsubscribe while an event is
            // being delivered.
            foreach (var consumer in _consumers.ToList())
            {
                consumer.ConsumeEvent(channel);
            }
        }

        public bool CanReconnectExecute(clChannel channel)
        {
            // Returns true as soon as any consumer accepts, and false when none are registered.
            return _consumers.ToList().Any(c => c.CanReconnectExecute(channel));
        }
    }
}
