/*
 * Opens a WCF ServiceHost with a base address built from the service name, protocol, port and ip.
 * It forces PerCall and single concurrency whatever the item's own instance mode, and it ignores
 * throttling config. When the host has no ServiceMetadataBehavior, it also publishes metadata: it
 * adds a behavior, with HTTP GET only for http, and a MEX endpoint.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;

namespace GARVOLIX.Task.Core.Wcf.Holders.Items
{
    public class IntegrationNodeItem : BaseNodeItem
    {
        public IntegrationNodeItem(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
            : base(serviceType, contractType, serviceName, dataTransferMode, instanceContextMode)
        {
        }

        public override ServiceHost OpenHost(BaseNodeItem serviceData, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null)
        {
            var serviceUri = WCFAutomationHelper.GetUri(
                serviceData.ServiceName, config.Protocol, config.Port, config.Ip);

            // The base address lets the relative "MEX" address below resolve; the scheme must
            // match the MEX binding's.
            var host = new ServiceHost(serviceData.ServiceType, new Uri(serviceUri));

            var debugBehavior = host.Description.Behaviors.Find<ServiceDebugBehavior>();

            if (debugBehavior != null)
            {
                debugBehavior.IncludeExceptionDetailInFaults = true;
            }

            var serviceBehavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            // PerCall is fixed here, unlike DefaultNodeItem, which uses
            // serviceData.InstanceContextMode.
            serviceBehavior.InstanceContextMode = InstanceContextMode.PerCall;
            serviceBehavior.ConcurrencyMode = ConcurrencyMode.Single;

            var contract = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);

            var endpoint = new ServiceEndpoint(contract, binding, address);
            host.AddServiceEndpoint(endpoint);

            var metadataBehavior = host.Description.Behaviors.Find<ServiceMetadataBehavior>();

            // An existing metadata behavior, e.g. one from configuration, is left as it is, and no
            // MEX endpoint is added.
            if (metadataBehavior == null)
            {
                var newBehavior = new ServiceMetadataBehavior();

                // HttpGetEnabled needs an http base address, so for net.tcp it stays off and only
                // the MEX endpoint serves metadata.
                if (config.Protocol.Equals("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    newBehavior.HttpGetEnabled = true;
                }

                host.Description.Behaviors.Add(newBehavior);

                // Any protocol containing "tcp", in any case, gets the MEX TCP binding, and every
                // other protocol gets the MEX HTTP binding.
                host.AddServiceEndpoint(typeof(IMetadataExchange),
                    config.Protocol.ToLower().Contains("tcp") ? MetadataExchangeBindings.CreateMexTcpBinding() : MetadataExchangeBindings.CreateMexHttpBinding(),
                    "MEX");
            }

            host.Open();

            return host;
        }
    }
}
