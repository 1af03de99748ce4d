using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Task.Core.Wcf.Holders.Items
{
    /// <summary>
    /// Host that is also discoverable over UDP and announces itself, carrying the network context
    /// as extension metadata so clients can read addresses and identity.
    /// </summary>
    public class UdpDiscoveryNodeItem : BaseNodeItem
    {
        private readonly NetworkContext _context;
        private ServiceHost _host;

        public UdpDiscoveryNodeItem(Type serviceType, Type contractType, string serviceName, NetworkContext context)
            : base(serviceType, contractType, serviceName, TransferMode.Buffered, InstanceContextMode.PerCall)
        {
            // A null context is rejected here, because OpenHost serialises it into the discovery
            // metadata.
            ExceptionHelper.ThrowIfArgumentIsNull(context, string.Empty);

            _context = context;
        }

        public override ServiceHost OpenHost(BaseNodeItem serviceData, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);

            var contract = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);

            var endpoint = new ServiceEndpoint(contract, binding, address);
            host.AddServiceEndpoint(endpoint);

            //Service host endpoint
            // A system endpoint, which the service itself doesn't implement: added to the description
            // directly, since Mono's AddServiceEndpoint refuses a contract the service hasn't.
            host.Description.Endpoints.Add(new UdpDiscoveryEndpoint());

            var sdb = new ServiceDiscoveryBehavior();
            // Sends hello and bye announcements when the host opens and closes. Mono's announcement
            // client fails on its own message schema, and its UDP discovery answers no probe: there the
            // server is reached by its address.
            if (Type.GetType("Mono.Runtime") == null)
                sdb.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
            host.Description.Behaviors.Add(sdb);
            var endpointBehavior = new EndpointDiscoveryBehavior();
            // Clients can filter probes by this scope to find only these servers.
            endpointBehavior.Scopes.Add(new Uri(TaskCoreResources.WCFUdpDiscoveryScope));
            // The context is serialised once at open, so later changes are not announced.
            endpointBehavior.Extensions.Add(_context.ToElement());
	        endpoint.Behaviors.Add(endpointBehavior);

	        host.Open();

            // Keeps the host so that Close can send the bye announcement and release the endpoint.
            _host = host;

            return host;
        }

		public void Close()
		{
			// Does nothing before OpenHost has run.
			if (_host != null)
			{
				_host.Close();
			}
		}
	}
}
