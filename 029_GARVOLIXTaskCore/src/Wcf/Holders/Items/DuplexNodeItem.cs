/*
 * Opens a WCF ServiceHost like DefaultNodeItem, but the binding comes from GetDuplexBinding and no
 * debug, instance, concurrency or throttling settings are changed. throtlingConfig is accepted and
 * ignored, so the service type's own attributes decide those settings. One endpoint is added, then
 * the base class's behaviors, and then the host is opened.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;

namespace GARVOLIX.Task.Core.Wcf.Holders.Items
{
    /// <summary>
    /// Use it when there are callbacks on the server.(WsDualHttpBinding)
    /// </summary>
    public class DuplexNodeItem : BaseNodeItem
    {
        public DuplexNodeItem(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
            : base(serviceType, contractType, serviceName, dataTransferMode, instanceContextMode)
        {
        }

        public override ServiceHost OpenHost(BaseNodeItem serviceData, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);

            var contract = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetDuplexBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var adress = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);

            var endpoint = new ServiceEndpoint(contract, binding, adress);

            host.AddServiceEndpoint(endpoint);

            // Behaviors must be added before Open, while the host's description can still change.
            AddBehaviors(host);

            host.Open();

            return host;
        }
    }
}
