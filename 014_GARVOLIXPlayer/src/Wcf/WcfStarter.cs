/*
 * Opens one WCF ServiceHost for each entry in ServiceHolder.Instance, each with a single endpoint
 * built from the player endpoint settings and that entry's contract, service name and transfer
 * mode. Every host runs its service per call with single concurrency and with exception details in
 * faults. AddBehaviors adds exception marshalling and replaces each operation's DataContract
 * serializer before the host opens.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskClient.Core.Wcf.Poll.Holders;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.Player.Wcf
{
    public class WcfStarter
    {
        public static void StartHosts()
        {
            // Hosts open one after another, so an exception from one host stops the remaining
            // entries from opening.
            foreach (var serviceData in ServiceHolder.Instance)
            {
                OpenHost(serviceData);
            }
        }

        private static void OpenHost(NodeBaseHolder.Item serviceData)
        {
            ClientEndpointElement endpointElement = PlayerEndpoint.EndPoint;
            // No base addresses are given, so the endpoint address added below has to be absolute.
            var host = new ServiceHost(serviceData.ServiceType, new System.Uri[0]);

            var debugBehavior = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debugBehavior != null)
            {
                debugBehavior.IncludeExceptionDetailInFaults = true;
            }

            // ServiceHost always puts a ServiceBehaviorAttribute into the description, so the
            // result is used without a null check.
            ServiceBehaviorAttribute serviceBehaviorAttribute = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            // PerCall creates a new service instance for every incoming call.
            serviceBehaviorAttribute.InstanceContextMode = InstanceContextMode.PerCall;
            serviceBehaviorAttribute.ConcurrencyMode = ConcurrencyMode.Single;

            var contract = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(endpointElement, serviceData.DataTransferMode, null);
            var endpointAddress = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, endpointElement);

            var serviceEndpoint = new ServiceEndpoint(contract, binding, endpointAddress);

            host.AddServiceEndpoint(serviceEndpoint);

            AddBehaviors(host);

            // All behaviors are set before Open because the description cannot be changed after
            // the host opens.
            host.Open();
        }

        private static void AddBehaviors(ServiceHost host)
        {
            foreach (var serviceEndpoint in host.Description.Endpoints)
            {
                if (!serviceEndpoint.Behaviors.Contains(typeof(ExceptionMarshallingBehavior)))
                {
                    serviceEndpoint.Behaviors.Add(new ExceptionMarshallingBehavior());
                }

                foreach (var operationDescription in serviceEndpoint.Contract.Operations)
                { 
                    //Set custom serialization behavior
                    var behavior = operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (behavior != null)
                    {
                        // The replacement is inserted at the old index so that the order of the
                        // operation's other behaviors stays the same.
                        var index = operationDescription.Behaviors.IndexOf(behavior);
                        operationDescription.Behaviors.Remove(behavior);
                        operationDescription.Behaviors.Insert(index, new NetDataContractSerializerOperationBehavior(operationDescription));
                    }
                }
            }
        }
    }
}
