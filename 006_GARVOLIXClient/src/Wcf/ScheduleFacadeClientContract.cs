/*
 * Client-side proxy for the schedule service. Each method hands its arguments to the inherited
 * wrapper, which runs the matching IScheduleFacade operation on the proxy, and the result is
 * returned as received. Create and GetNewName send no arguments, so anything they produce comes
 * from the server side. The class holds no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.Client.Wcf
{
    public  class ScheduleFacadeClientContract : ClientContract<IScheduleFacade>, IScheduleFacade
    {
        /// <summary>
        /// Uses buffered transfer like the other facade clients, so each message is held whole in
        /// memory.
        /// </summary>
        public ScheduleFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered)
        { }

        protected override string WcfEndpointName
        {
            get { return "ScheduleFacade"; }
        }

        public MarshalSchedule Create()
        {
            return wrapper.Execute(proxy => proxy.Create());
        }

        public MarshalSchedule GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public Guid Save(MarshalSchedule schedule)
        {
            return wrapper.Execute(proxy => proxy.Save(schedule));
        }

        public List<MarshalSchedule> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public MarshalSchedule GetScheduleByChannelGuid(Guid channelGuid)
        {
            return wrapper.Execute(proxy => proxy.GetScheduleByChannelGuid(channelGuid));
        }

        /// <summary>
        /// Sends a server Guid and returns a dictionary keyed by Guid with schedule values, as the
        /// server returns it.
        /// </summary>
        public Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid)
        {
            return wrapper.Execute(proxy => proxy.GetChannelsBySchedules(serverGuid));
        }

        /// <summary>
        /// Asks the same question as IsScheduleUsedInRules on the alarm-rule client, but through
        /// the schedule facade's endpoint.
        /// </summary>
        public bool IsScheduleUsedInRules(Guid scheduleGuid)
        {
            return wrapper.Execute(proxy => proxy.IsScheduleUsedInRules(scheduleGuid));
        }

        public bool HasChannelsIdsForScheduleId(Guid scheduleGuid)
        {
            return wrapper.Execute(proxy => proxy.HasChannelsIdsForScheduleId(scheduleGuid));
        }

        public string GetNewName()
        {
            return wrapper.Execute(proxy => proxy.GetNewName());
        }
    }
}
