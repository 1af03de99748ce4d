/*
 * Ties one event consumer to the producer's shared consumer set by passing both to the generic
 * SimpleSubscription base.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.Task.Core.Tasks.Events
{
    public class EventSubscription : SimpleSubscription<IEventConsumer>
    {
        public EventSubscription(HashSet<IEventConsumer> consumers, IEventConsumer consumer) 
            : base(consumers, consumer)
        {
        }
    }
}
