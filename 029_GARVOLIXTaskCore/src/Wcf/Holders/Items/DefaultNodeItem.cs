/*
 * Opens a WCF ServiceHost for one node item. It creates the host for the item's service type,
 * turns on exception details in faults when a debug behavior is present, and sets the item's
 * instance mode with single concurrency. It adds throttling only when a config is given, then adds
 * one endpoint whose contract, binding and address come from the item and WCFAutomationHelper. The
 * base class's AddBehaviors runs last, and then the host is opened, because the description has to
 * be complete before Open.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.WCF;

namespace GARVOLIX.Task.Core.Wcf.Holders.Items
{
    /// <summary>
    /// Data that do node is accessible and for other node
    /// </summary>
    public class DefaultNodeItem : BaseNodeItem
    {
        public DefaultNodeItem(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
            : base(serviceType, contractType, serviceName, dataTransferMode, instanceContextMode)
        {
        }

        /// <summary>
        /// The host is built from serviceData, not from this instance; WcfStarter passes the item
        /// itself. A null throtlingConfig leaves the host's default throttling.
        /// </summary>
        public override ServiceHost OpenHost(BaseNodeItem serviceData, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null)
        {
            var host = new ServiceHost(serviceData.ServiceType);

            var debugBehavior = host.Description.Behaviors.Find<ServiceDebugBehavior>();

            if (debugBehavior != null)
            {
                debugBehavior.IncludeExceptionDetailInFaults = true;
            }

            // ServiceHost always puts a ServiceBehaviorAttribute into the description, so Find is
            // expected to return one here.
            var serviceBehavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            serviceBehavior.InstanceContextMode = serviceData.InstanceContextMode;
            // Single concurrency lets one thread into a service instance at a time; with PerCall
            // each call already has its own instance.
            serviceBehavior.ConcurrencyMode = ConcurrencyMode.Single;

            // The three limits are copied one to one from the config element into a new behavior
            // that is added to the host.
            if (throtlingConfig != null)
            {
                var throttle = new ServiceThrottlingBehavior()
                {
                    MaxConcurrentCalls = throtlingConfig.MaxConcurrentCalls,
                    MaxConcurrentInstances = throtlingConfig.MaxConcurrentInstances,
                    MaxConcurrentSessions = throtlingConfig.MaxConcurrentSessions
                };

                host.Description.Behaviors.Add(throttle);
            }

            var contract = ContractDescription.GetContract(serviceData.ContractType);
            var binding = WCFAutomationHelper.GetBinding(config, serviceData.DataTransferMode, netTcpBinding);
            var adress = WCFAutomationHelper.GetEndpointAddress(serviceData.ServiceName, config);

            var endpoint = new ServiceEndpoint(contract, binding, adress);

            host.AddServiceEndpoint(endpoint);

            AddBehaviors(host);

            host.Open();

            return host;
        }
    }
}
