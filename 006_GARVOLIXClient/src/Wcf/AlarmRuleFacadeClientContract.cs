/*
 * Client-side proxy for the alarm-rule service: each public method forwards its arguments
 * unchanged to the same-named operation of IAlarmRuleFacade, through the wrapper inherited from
 * ClientContract. It then hands back whatever that call returns. No state is kept here beyond what
 * the base class holds, and no call depends on another having run first. The class both derives
 * from ClientContract and implements IAlarmRuleFacade, so callers can use it wherever that
 * interface is expected.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Client.Wcf
{
    public class AlarmRuleFacadeClientContract : ClientContract<IAlarmRuleFacade>, IAlarmRuleFacade
    {
        /// <summary>
        /// Passes Buffered transfer mode, under which WCF holds each whole message in memory rather
        /// than streaming it.
        /// </summary>
        public AlarmRuleFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered)
        { }

        /// <summary>
        /// Overridden so that ClientContract receives this facade's endpoint name.
        /// </summary>
        protected override string WcfEndpointName
        {
            get { return "AlarmRuleFacade"; }
        }

        public Guid Save(MarshalAlarmRule mRule)
        {
            return wrapper.Execute(proxy => proxy.Save(mRule));
        }

        public List<MarshalAlarmRule> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public MarshalAlarmRule GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public bool IsScheduleUsedInRules(Guid scheduleGuid)
        {
            return wrapper.Execute(proxy => proxy.IsScheduleUsedInRules(scheduleGuid));
        }

        public Dictionary<MarshalAlarmRule, MarshalAlarmRule> GetTwiceAlarmRules(List<MarshalAlarmRule> alarmRules)
        {
            return wrapper.Execute(proxy => proxy.GetTwiceAlarmRules(alarmRules));
        }

        public List<MarshalAlarmRule> GetExternalAll()
        {
            return wrapper.Execute(proxy => proxy.GetExternalAll());
        }

        /// <summary>
        /// This overload of Save takes a list, and unlike the single-rule Save it returns no Guid.
        /// </summary>
        public void Save(List<MarshalAlarmRule> alarmRules)
        {
            wrapper.Execute(proxy => proxy.Save(alarmRules));
        }

        public void SecuritySave(Guid channelGuid, bool isCreate)
        {
            wrapper.Execute(proxy => proxy.SecuritySave(channelGuid, isCreate));
        }

        /// <summary>
        /// Same operation as the Guid overload above, but it sends the whole MarshalChannel object
        /// instead of its Guid.
        /// </summary>
        public void SecuritySave(MarshalChannel channel, bool isCreate)
        {
            wrapper.Execute(proxy => proxy.SecuritySave(channel, isCreate));
        }

        public void AlarmSetChannel(Guid channelGuid, bool isSet)
        {
            wrapper.Execute(proxy => proxy.AlarmSetChannel(channelGuid, isSet));
        }

        public bool IsSecurityOnGuard(Guid channelGuid)
        {
            return wrapper.Execute(proxy => proxy.IsSecurityOnGuard(channelGuid));
        }

        public bool CheckUniqueName(string name, Guid guid)
        {
            return wrapper.Execute(proxy => proxy.CheckUniqueName(name, guid));
        }
    }
}
