/*
 * Builds new archive events for a channel, bound to the current server node, flagged IsCreated and
 * given a fresh Guid, with both the channel object and its Guid copied from the given channel.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    public class ArchiveEventHelper
    {
        /// <summary>
        /// Reads channel.Guid directly, so the channel must not be null.
        /// </summary>
        public static MarshalArchiveEvent Create(MarshalChannel channel, DateTime startTime, DateTime? stopTime, MarshalRecordEventType recordEventType)
        {
            var result = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer)
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),

                EventType = recordEventType,

                Channel = channel,
                ChannelGuid = channel.Guid,

                StartTime = startTime,
                StopTime = stopTime
            };

            return result;
        }

        /// <summary>
        /// Calls the basic overload and adds only the external event Guid, so every other field
        /// matches it.
        /// </summary>
        public static MarshalArchiveEvent Create(MarshalChannel channel, DateTime startTime, DateTime? stopTime, MarshalRecordEventType recordEventType, Guid externalEvent)
        {
            var result = Create(channel, startTime, stopTime, recordEventType);
            result.ExternalEvent = externalEvent;

            return result;
        }
    }
}
