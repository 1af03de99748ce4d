/*
 * Opens one WCF ServiceHost for each entry in ServiceHolder.Instance. Each host gets a single
 * endpoint, with its binding and address built from PlayerEndpoint.EndPoint plus the entry's
 * transfer mode and service name. Hosts are set to a new instance per call with single
 * concurrency. Every operation's data contract serializer is swapped for
 * NetDataContractSerializerOperationBehavior, and endpoints get ExceptionMarshallingBehavior. All
 * of this happens after the endpoint is added and before Open, because the description is fixed
 * once the host opens.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

using GARVOLIX.TaskClient.Core.Wcf.Poll.Holders;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.Operator.Wcf
{
    /// <summary>
    /// Запускает все зарегистрированные WCF сервисы
    /// </summary>
    public class WcfStarter
    {
        /// <summary>
        /// Запускает все зарегистрированные WCF сервисы
        /// </summary>
        public static void StartHosts()
        {
            // Hosts open in enumeration order. An exception while opening one ends the loop, and
            // hosts opened before it stay open.
            foreach (NodeBaseHolder.Item item in ServiceHolder.Instance)
            {
                OpenHost(item);
            }
        }

        static void OpenHost(NodeBaseHolder.Item serviceData)
        {
            ClientEndpointElement endpointElement = PlayerEndpoint.EndPoint;

            ServiceHost host = new ServiceHost(serviceData.ServiceType);

            ServiceDebugBehavior sdb = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (sdb != null)
            {
                // Lets faults sent to clients carry the server exception's details.
                sdb.IncludeExceptionDetailInFaults = true;
            }

            ServiceBehaviorAttribute sb = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            // A fresh service instance serves every call, so no state survives between calls.
            sb.InstanceContextMode = InstanceContextMode.PerCall;
            sb.ConcurrencyMode = ConcurrencyMode.Single;

            ContractDescription contract = ContractDescription.GetContract(serviceData.ContractType);
			System.ServiceModel.Channels.Binding binding = WCFAutomationHelper.GetBinding(endpointElement, serviceData.DataTransferMode, null);
            EndpointAddress address = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, endpointElement);

			ServiceEndpoint serviceEndpoint = new ServiceEndpoint(contract, binding, address);
            host.AddServiceEndpoint(serviceEndpoint);

            //Добавляем для исключения маршалинг
            AddBehaviors(host);
            host.Open();
        }


        static void AddBehaviors(ServiceHost host)
        {
            foreach (ServiceEndpoint seEndpoint in host.Description.Endpoints)
            {
                // The check is by type, so an endpoint that already has the behavior is not given
                // a second one.
                if (!seEndpoint.Behaviors.Contains(typeof(ExceptionMarshallingBehavior)))
                {
                    seEndpoint.Behaviors.Add(new ExceptionMarshallingBehavior());
                }
                foreach (OperationDescription operation in seEndpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>() as DataContractSerializerOperationBehavior;
                    if (dataContractBehavior != null)
                    {
                        // Inserting at the old index keeps the behavior order. If the serializer
                        // sat at index 2, its replacement also goes to index 2.
                        int index = operation.Behaviors.IndexOf(dataContractBehavior);
                        operation.Behaviors.Remove(dataContractBehavior);
                        operation.Behaviors.Insert(index, new NetDataContractSerializerOperationBehavior(operation));
                    }
                }
            }
        }
    }
}
