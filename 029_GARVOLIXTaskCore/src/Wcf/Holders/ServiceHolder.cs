/*
 * Collects the node items to be hosted. NodeBaseHolder is a list of BaseNodeItem whose add methods
 * wrap a service and contract type in a DefaultNodeItem, IntegrationNodeItem or
 * UdpDiscoveryNodeItem, each PerCall. They first check that both types are given and that the
 * contract is an interface. ServiceHolder is the single shared instance, and such a list can be
 * passed to WcfStarter.StartHosts, which opens one host per item.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.Task.Core.Wcf.Holders.Items;

namespace GARVOLIX.Task.Core.Wcf.Holders
{
    /// <summary>
    /// Home to holding the services from which the service will be deployed
    /// </summary>
    public abstract class NodeBaseHolder : List<BaseNodeItem>
    {
        protected NodeBaseHolder()
        {
        }

        /// <summary>
        /// Add service
        /// </summary>
        /// <param name="service">typeof(Service)</param>
        /// <param name="contract">typeof(Интерфейс c атрибутом ServiceContract)</param>
        /// <param name="name"></param>
        /// <param name="transferMode"></param>
        public void Add(Type service, Type contract, string name, TransferMode transferMode = TransferMode.Buffered)
        {
            // The item is always PerCall; this method exposes no other instance mode.
            AddInternal(new DefaultNodeItem(service, contract, name, transferMode, InstanceContextMode.PerCall));
        }

        public void AddIntegration(Type service, Type contract, string name, TransferMode transferMode = TransferMode.Buffered)
        {
            AddInternal(new IntegrationNodeItem(service, contract, name, transferMode, InstanceContextMode.PerCall));
        }

        public void AddUdpDiscovery(Type service, Type contract, string name, NetworkContext context)
        {
            AddInternal(new UdpDiscoveryNodeItem(service, contract, name, context));
        }

        /// <summary>
        /// Validation runs before the add, so a rejected pair throws and leaves the list unchanged.
        /// </summary>
        private void AddInternal(BaseNodeItem baseNodeItem)
        {
            Validate(baseNodeItem.ServiceType, baseNodeItem.ContractType);
            // With one argument, this resolves to the inherited List.Add, not the typed overload
            // above.
            Add(baseNodeItem);
        }

        /// <summary>
        /// Validate transferred types, only for providing
        /// </summary>
        /// <param name="service"></param>
        /// <param name="contract"></param>
        private void Validate(Type service, Type contract)
        {
            // A null type throws ArgumentException with a resource message, not
            // ArgumentNullException.
            if (service == null || contract == null)
            {
                throw new ArgumentException(TaskCoreResources.WCFParamsNotExist);
            }

            // The contract must be an interface; the hosts later pass it to
            // ContractDescription.GetContract.
            if (!contract.IsInterface)
            {
                throw new ArgumentException(string.Format(TaskCoreResources.ContractNotInterface, contract.FullName));
            }
        }
    }

	public class ServiceHolder : NodeBaseHolder
	{
		private ServiceHolder()
		{
		}

		/// <summary>
		/// Created once when the type initializes, and the private constructor allows no other
		/// instance. As a List, it has no locking, so concurrent adds need outside synchronization.
		/// </summary>
		public static readonly ServiceHolder Instance = new ServiceHolder();
	}
}
