/*
 * Hosts every service registered in ServiceHolder.Instance, opening one ServiceHost per entry.
 * Each host is made per-call and single-threaded, and gets one endpoint built from the client's
 * IP, port and protocol. Before Open, its endpoints gain exception marshalling, and its operations
 * swap the default serializer for the NetDataContractSerializer and gain the call-context
 * initializer. These changes have to be made before Open, because the host description is fixed
 * once the host is open.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskClient.Core.Wcf.Poll.Holders;
using GARVOLIX.TaskServer.Core.Wcf;


namespace GARVOLIX.TaskClient.Core.Wcf.Poll
{
	public class WcfStarter
	{
		public static void StartHosts(NetTcpBindingElement netTcpBinding = null)
		{
			foreach (var service in ServiceHolder.Instance)
				OpenHost(service, netTcpBinding);
		}

		public static void OpenHost(NodeBaseHolder.Item serviceData, NetTcpBindingElement netTcpBinding = null)
		{
			var endpointConfig = new ClientEndpointElement
			{
				Ip = ClientParameters.IP,
				Port = ClientParameters.Port,
				Protocol = ClientParameters.Protocol
			};

			var host = new ServiceHost(serviceData.ServiceType);
			var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
			// The debug behavior is changed only when present; when it is, faults carry exception
			// details to the caller.
			if (debug != null)
				debug.IncludeExceptionDetailInFaults = true;

			// ServiceHost adds a ServiceBehaviorAttribute for the service type, so this lookup
			// finds one. PerCall creates a new service instance for each request.
			var service = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
			service.InstanceContextMode = InstanceContextMode.PerCall;
			service.ConcurrencyMode = ConcurrencyMode.Single;

			var contract = ContractDescription.GetContract(serviceData.ContractType);

			var binding = WCFAutomationHelper.GetBinding(endpointConfig, serviceData.DataTransferMode, netTcpBinding);
			var address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, endpointConfig);

			var endpoint = new ServiceEndpoint(contract, binding, address);
			host.AddServiceEndpoint(endpoint);

			foreach (var endpointDescription in host.Description.Endpoints)
			{
				if (!endpointDescription.Behaviors.Contains(typeof(ExceptionMarshallingBehavior)))
					endpointDescription.Behaviors.Add(new ExceptionMarshallingBehavior());

				foreach (var od in endpointDescription.Contract.Operations)
				{
					var dataContractBehavior = od.Behaviors.Find<DataContractSerializerOperationBehavior>();
					if (dataContractBehavior != null)
					{
						// The replacement goes back at the same index, so the order of the
						// operation's behaviors stays unchanged.
						var idx = od.Behaviors.IndexOf(dataContractBehavior);
						od.Behaviors.Remove(dataContractBehavior);
						od.Behaviors.Insert(idx, new NetDataContractSerializerOperationBehavior(od));
					}


					var callContextInitializerBehavior = od.Behaviors.Find<CallContextInitializerBehavior>();
					// Checked first so that an operation already carrying the behavior does not
					// get a second initializer.
					if (callContextInitializerBehavior == null)
					{
						od.Behaviors.Add(new CallContextInitializerBehavior());
					}

				}
			}

			host.Open();
		}
	}
}
