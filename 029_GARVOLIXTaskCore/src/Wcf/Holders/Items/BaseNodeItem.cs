/*
 * Describes a WCF service to host: its implementation and contract types, its name, its transfer
 * mode and its instance mode. Hosting itself is left to derived classes through OpenHost.
 * AddBehaviors adjusts a host's description before it opens. Every endpoint gets exception
 * marshalling, and every operation gets the NetDataContract serializer in place of the default
 * data contract serializer, plus the call context initializer behavior.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.WCF;
using ServiceHost = System.ServiceModel.ServiceHost;

namespace GARVOLIX.Task.Core.Wcf.Holders.Items
{
    public abstract class BaseNodeItem
    {
        public readonly Type ServiceType;
        public readonly Type ContractType;
        public readonly string ServiceName;
        public readonly TransferMode DataTransferMode;
        public readonly InstanceContextMode InstanceContextMode;

        /// <summary>
        /// With the defaults, messages are buffered and a new service instance is created for each
        /// call.
        /// </summary>
        protected BaseNodeItem(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode = TransferMode.Buffered, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
        {
            ServiceType = serviceType;
            ContractType = contractType;
            ServiceName = serviceName;
            DataTransferMode = dataTransferMode;
            InstanceContextMode = instanceContextMode;
        }
        
        //Создать хост для данных узлов
        public abstract ServiceHost OpenHost(BaseNodeItem serviceData, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null);

        /// <summary>
        /// Добавление behaviors для Эндпоинтов
        /// </summary>
        /// <param name="host"></param>
        protected virtual void AddBehaviors(ServiceHost host)
        {
            foreach (var endpoint in host.Description.Endpoints)
            {
                // The check is by type, so an endpoint that already has the exception marshalling
                // behavior does not get a second one.
                if (!endpoint.Behaviors.Contains(typeof(ExceptionMarshallingBehavior)))
                {
                    endpoint.Behaviors.Add(new ExceptionMarshallingBehavior());
                }
                foreach (var operation in endpoint.Contract.Operations)
                {
                    var behavior = operation.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();

                    if (behavior != null)
                    {
                        // The replacement goes in at the same index, so the order of the operation
                        // behaviors is unchanged.
                        int pos = operation.Behaviors.IndexOf(behavior);
                        operation.Behaviors.Remove(behavior);
                        operation.Behaviors.Insert(pos, new NetDataContractSerializerOperationBehavior(operation));
                    }
                    // Mono's description holds no DataContractSerializerOperationBehavior to replace: the serializer is added.
                    else operation.Behaviors.Add(new NetDataContractSerializerOperationBehavior(operation));

                    var contextResolver = operation.Behaviors.Find<CallContextInitializerBehavior>();

                    // Added only when the operation does not already have one, so each operation
                    // ends up with exactly one.
                    if (contextResolver == null)
                    {
                        operation.Behaviors.Add(new CallContextInitializerBehavior());
                    }
                }
            }
        }
    }
}
