/*
 * Client-side proxy for the alarm-template service, built like the other facade clients. The
 * constructor fixes buffered transfer and the override names the endpoint. Every method passes its
 * arguments through the inherited wrapper to the same-named IAlarmTemplateFacade operation and
 * returns its result unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;

namespace GARVOLIX.Client.Wcf
{
    public class AlarmTemplateFacadeClientContract : ClientContract<IAlarmTemplateFacade>, IAlarmTemplateFacade
    {
        public AlarmTemplateFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered)
        { }

        protected override string WcfEndpointName
        {
            get { return "AlarmTemplateFacade"; }
        }

        public List<MarshalTemplate> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public Guid Save(MarshalTemplate mTemplate)
        {
            return wrapper.Execute(proxy => proxy.Save(mTemplate));
        }

        public MarshalTemplate GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        /// <summary>
        /// Takes only a name, whereas the rule facade's CheckUniqueName also sends a Guid.
        /// </summary>
        public bool CheckUniqueName(string name)
        {
            return wrapper.Execute(proxy => proxy.CheckUniqueName(name));
        }

        /// <summary>
        /// Returns a list, so several templates may come back for one Guid.
        /// </summary>
        public List<MarshalTemplate> GetByAlarmGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByAlarmGuid(guid));
        }

        public bool IsExist(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.IsExist(guid));
        }
    }
}
