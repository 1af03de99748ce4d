/*
 * Client-side implementation of IAlarmTemplateTriggerFacade. Each method wraps the same-named
 * proxy operation in a lambda that captures its arguments unchanged, passes the lambda to the
 * inherited wrapper.Execute, and returns Execute's result.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    public class AlarmTemplateTriggerFacadeClientContract : ClientContract<IAlarmTemplateTriggerFacade>, IAlarmTemplateTriggerFacade
    {
        /// <summary>
        /// Built from ServerMetadata rather than NodeBaseMetadata, and the transfer mode is fixed
        /// to Buffered instead of being chosen by the caller.
        /// </summary>
        public AlarmTemplateTriggerFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, System.ServiceModel.TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "AlarmTemplateTriggerFacade"; }
        }

        public MarshalTriggerBase GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public Guid Save(MarshalTriggerBase mTrigger)
        {
            return wrapper.Execute(proxy => proxy.Save(mTrigger));
        }

        public List<MarshalTriggerBase> GetTriggers(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetTriggers(guid));
        }

    }
}
