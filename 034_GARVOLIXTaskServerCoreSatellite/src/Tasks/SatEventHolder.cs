using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
    /// <summary>
    /// Class whose functionality is to hold all events raised on satellite.
    /// It has all methods inherit from base, it overrides Start, adding memory cleanup start,
    /// and RaiseEvent, which also enqueues the event in the event producer.
    /// </summary>
    public class SatEventHolder : EventHolder
    {
        public SatEventHolder() { }

        /// <summary>
        /// Starts periodic memory cleanup of raised events. The interval defaults to one minute,
        /// and a configured value is used only if it lies within 60000 to 3600000 ms.
        /// </summary>
        public override void Start() 
        {
            int cleanupInterval = 60000;
            SatelliteConfigurationSection config = SatelliteConfigurationSection.GetSection() as SatelliteConfigurationSection;
            // This checks TaskStatusHolder for null but then reads EventHolder, so the event
            // setting is taken only when both elements are present.
            if (config != null && config.TaskStatusHolder != null && config.EventHolder.CleanUpMemoryInterval >= 60000 && config.EventHolder.CleanUpMemoryInterval <= 3600000) {
                cleanupInterval = config.EventHolder.CleanUpMemoryInterval;

            }
            _cleanUpMemoryTask = new RecurrentTask(cleanupInterval, this.RemoveOldEventsFromMemory, "EventHolder clean up memory", true);
            _cleanUpMemoryTask.Start();
            _isStarted = true;
        }

        /// <summary>
        /// The event is stored locally first so that a later GetEvents poll can return it, and then
        /// it is handed to the producer.
        /// </summary>
        public override void RaiseEvent(EventDataBase eventData)
        {
            this.AddEventToHolder(eventData);
            GARVOLIX.Task.Core.Tasks.Events.EventProducer.Instance.EnqueueEvent(eventData);
        }        

        //They don't have sense because Satellite doesn't have to init itself:
        public override void UpdateWithSatelliteEvents(string satelliteName, System.Collections.Generic.List<byte[]> eventList, DateTime nextRequestLimit)
        {
            throw new System.NotImplementedException();
        }

        public override DateTime AcquireSatelliteRequestLimit(string satelliteName)
        {
            throw new System.NotImplementedException();
        }
    }
}
