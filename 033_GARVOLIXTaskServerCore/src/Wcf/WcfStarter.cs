/*
 * Opens one WCF ServiceHost for every registration in ServiceHolder.Instance and keeps each host
 * in a static list until Close shuts them all down. StartHosts picks an opening method by binding
 * type. The default and duplex paths apply debug, instancing, concurrency and optional throttling
 * settings. Both then add a single endpoint and, through AddBehaviors, replace the serializer and
 * attach the call-context behavior. The UDP path adds the endpoint plus discovery and announcement
 * endpoints, with no other behaviors. Hosts are opened before they are stored, and the list is
 * shared by every StartHosts and Close call.
 */
using System; 
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.Wcf.Holders;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using System.ServiceModel.Discovery;

namespace GARVOLIX.TaskServer.Core.Wcf
{
    /// <summary>
    /// Инициализатор открытия Wcf хостов
    /// </summary>
    public class WcfStarter
    {
        /// <summary>
        /// Static and shared: it holds every host that opened successfully across all StartHosts
        /// calls until Close empties it.
        /// </summary>
        private static readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        /// <summary>
        /// Открытие хостов
        /// </summary>
        public static void StartHosts(
            ServerEndpointElement config, 
            ServiceThrottlingBehaviorElement throtlingConfig = null,
            NetTcpBindingElement netTcpBinding = null)
        {
            foreach(var item in ServiceHolder.Instance)
            {
                ServiceHost host;
                // An unknown binding type throws NotSupportedException; hosts opened earlier in
                // the loop are already in the list, so Close still shuts them down.
                switch (item.BindingType)
                {
                    case NodeBaseHolder.BindingType.Default: host = OpenHost(item, config, throtlingConfig, netTcpBinding); break;
                    case NodeBaseHolder.BindingType.Udp: host = OpenHostUdp(item, config, throtlingConfig, netTcpBinding); break;
                    case NodeBaseHolder.BindingType.Duplex: host = OpenHostDuplex(item, config, throtlingConfig, netTcpBinding); break;
                    default: throw new NotSupportedException();
                }

                // This is reached only after Open has succeeded, so a host whose open throws is
                // never stored.
                _hosts.Add(host);
            }
        }

        /// <summary>
        /// Открыть хост
        /// </summary>
        public static ServiceHost OpenHost(
            NodeBaseHolder.Item serviceData, 
            ServerEndpointElement config,
            ServiceThrottlingBehaviorElement throtlingConfig = null,
            NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);
            // If the host carries a debug behavior, exception details are sent to clients inside
            // faults.
            var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debug != null)
            {
                debug.IncludeExceptionDetailInFaults = true;
            }

            // These values override the service type's own attribute settings; Single concurrency
            // lets only one thread into an instance at a time.
            var serviceBehaviour = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            serviceBehaviour.InstanceContextMode = serviceData.InstanceContextMode;
            serviceBehaviour.ConcurrencyMode = ConcurrencyMode.Single;

            // Throttling is applied only when a configuration element is given; otherwise WCF's
            // defaults remain.
            if (throtlingConfig != null)
            {
                var behavior = new ServiceThrottlingBehavior 
                { 
                    MaxConcurrentCalls = throtlingConfig.MaxConcurrentCalls,
                    MaxConcurrentInstances = throtlingConfig.MaxConcurrentInstances,
                    MaxConcurrentSessions = throtlingConfig.MaxConcurrentSessions,
                };
                host.Description.Behaviors.Add(behavior);
            }

            var contractDescription = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);
            // The binding and address are built from the shared endpoint config; the
            // registration's service name picks the address and its transfer mode shapes the
            // binding.
            var endpoint = new ServiceEndpoint(contractDescription, binding, address);

            host.AddServiceEndpoint(endpoint);
            // This must run after the endpoint is added, because AddBehaviors changes only the
            // endpoints already in the description.
            AddBehaviors(host);
            host.Open();
            return host;
        }

        /// <summary>
        /// Открыть хост
        /// </summary>
        public static ServiceHost OpenHostUdp(
            NodeBaseHolder.Item serviceData, 
            ServerEndpointElement config,
            ServiceThrottlingBehaviorElement throtlingConfig = null,
            NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);
            var contractDescription = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);
            var endpoint = new ServiceEndpoint(contractDescription, binding, address);

            host.AddServiceEndpoint(endpoint);
            // The discovery endpoint answers probes over UDP, and the announcement endpoint lets
            // the service announce itself. In this method, the throttling and netTcp arguments are
            // used only to build the binding.
            host.AddServiceEndpoint(new UdpDiscoveryEndpoint());

            var discovery = new ServiceDiscoveryBehavior();
            discovery.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
            host.Description.Behaviors.Add(discovery);
            host.Open();
            return host;
        }

        /// <summary>
        /// Matches OpenHost, but uses the duplex binding and applies no debug, instancing,
        /// concurrency or throttling settings.
        /// </summary>
        public static ServiceHost OpenHostDuplex(
            NodeBaseHolder.Item serviceData, 
            ServerEndpointElement config,
            ServiceThrottlingBehaviorElement throtlingConfig = null,
            NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);
            var contractDescription = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetDuplexBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);
            var endpoint = new ServiceEndpoint(contractDescription, binding, address);

            host.AddServiceEndpoint(endpoint);
            AddBehaviors(host);
            host.Open();
            return host;
        }

        /// <summary>
        /// Walks every endpoint and operation on the host, so it must be called after all endpoints
        /// are added and before Open.
        /// </summary>
        private static void AddBehaviors(ServiceHost host)
        {
            foreach (var endpoint in host.Description.Endpoints)
            {
                //корректная передача исключений между серваком и клиентом
                if (!endpoint.Behaviors.Contains(typeof(ExceptionMarshallingBehavior)))
                    endpoint.Behaviors.Add(new ExceptionMarshallingBehavior());

                // Each operation swaps the default DataContract serializer behavior for the
                // NetDataContract one and gains a call-context behavior. The Contains and Find
                // checks keep a second pass from adding duplicate behaviors.
                foreach (var operation in endpoint.Contract.Operations)
                {
                    // Корректировка Xml-сериализатора на использование DataContract-сериализатора
                    var defsb = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (defsb != null)
                    { // применяем свой netDataContractSerializer  
                        // Inserting at the old index keeps the new serializer behavior in the same
                        // position among the operation's behaviors.
                        int dDCLoc = operation.Behaviors.IndexOf(defsb);
                        operation.Behaviors.Remove(defsb);
                        operation.Behaviors.Insert(dDCLoc, new NetDataContractSerializerOperationBehavior(operation));
                    }

                    // Установка контекста сообщения
                    var ccBehavior = operation.Behaviors.Find<CallContextInitializerBehavior>();
                    if (ccBehavior == null)
                        operation.Behaviors.Add(new CallContextInitializerBehavior());
                }
            }
        }

        /// <summary>
        /// Закрыть все хосты
        /// </summary>
        public static void Close()
        {
            // A faulted host, or one whose Close throws, is aborted so the rest still close.
            foreach (var host in _hosts)
            {
                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    host.Abort();
                }
                catch (TimeoutException)
                {
                    host.Abort();
                }
            }
            // Emptied after closing, so a later StartHosts begins a fresh list, and calling Close
            // again does nothing.
            _hosts.Clear();
        }
    }
}
