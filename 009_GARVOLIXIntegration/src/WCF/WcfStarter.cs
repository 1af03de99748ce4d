/*
 * Turns each service registered in ServiceHolder into an opened WCF ServiceHost, taking the
 * address, port, protocol and binding from the given integration configuration. StartHosts walks
 * the registrations in the order they were added and opens a host for each one. If OpenHost throws
 * for one entry, no later entry is opened. OpenHost sets per-call, single-threaded instancing,
 * adds the contract endpoint, adds a metadata endpoint when no metadata behaviour exists, and only
 * then opens the host.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.Integration;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.Integration.WCF
{
    public class WcfStarter
    {
        /// <summary>
        /// The optional netTcpBinding is passed unchanged to each OpenHost call, so every host gets
        /// the same value.
        /// </summary>
        public static void StartHosts(IntegrationElement config, NetTcpBindingElement netTcpBinding = null)
        {
            foreach (ServiceHolder.Item item in ServiceHolder.Instance)
            {
                OpenHost(config, item, netTcpBinding);
            }

        }
        public static void OpenHost(IntegrationElement config, ServiceHolder.Item serviceData, NetTcpBindingElement netTcpBinding = null)
        {
            // This base URI also anchors the relative "MEX" metadata address added further down.
            string uri = WCFAutomationHelper.GetUri(serviceData.ServiceName, config.Protocol, config.Port, config.Ip);
            var host = new ServiceHost(serviceData.ServiceType, new System.Uri(uri));
            // ServiceHost normally adds this behaviour itself; turning the flag on sends server
            // exception details to clients inside faults.
            ServiceDebugBehavior debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debug != null)
            {
                debug.IncludeExceptionDetailInFaults = true;
            }
            // ServiceHost always puts a ServiceBehaviorAttribute into the description, taken from
            // the service class or a default one. PerCall then creates a new service instance for
            // every call.
            var hostBehavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();

            hostBehavior.InstanceContextMode = InstanceContextMode.PerCall;
            hostBehavior.ConcurrencyMode = ConcurrencyMode.Single;

            // The endpoint exposes the contract interface that was registered, not every contract
            // the service class may implement.
            var serviceDesc = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var endpointAddress = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);
            var serviceEndpoint = new ServiceEndpoint(serviceDesc, binding, endpointAddress);
            host.AddServiceEndpoint(serviceEndpoint);

            // A metadata endpoint is added only when no metadata behaviour is present already, for
            // example one set up in the application configuration.
            var m = host.Description.Behaviors.Find<ServiceMetadataBehavior>();
            if (m == null)
            {
                var mb = new ServiceMetadataBehavior();
                // The protocol must equal "http" exactly, ignoring case; a protocol such as
                // "https" leaves HttpGetEnabled off.
                if(config.Protocol.Equals("http",System.StringComparison.InvariantCultureIgnoreCase))
                {
                    mb.HttpGetEnabled = true;
                }
                host.Description.Behaviors.Add(mb);
                // Any protocol containing "tcp", such as "net.tcp", gets a MEX TCP binding. Every
                // other protocol gets the HTTP one.
                host.AddServiceEndpoint(typeof (IMetadataExchange),
                                        (config.Protocol.ToLower().Contains("tcp"))
                                            ? MetadataExchangeBindings.CreateMexTcpBinding()
                                            : MetadataExchangeBindings.CreateMexHttpBinding(),
                                        "MEX");
            }
            // Opening comes last because a ServiceHost's description can no longer be changed once
            // it is open.
            host.Open();
            
        }


      
    }
}
