/*
 * Collects the registrations of WCF services that are later opened as hosts. The public Add,
 * AddUdp and AddDuplex calls all go through one private Add, which validates the types and appends
 * an immutable Item to a list. AddUdp and AddDuplex always use buffered transfer and per-call
 * instancing. GetEnumerator lets callers walk the items with foreach in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace GARVOLIX.TaskServer.Core.Wcf.Holders
{
	public abstract class NodeBaseHolder
	{
		public void Add(Type service, Type contract, string name, TransferMode transferMode = TransferMode.Buffered, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
		{
			Add(service, contract, name, BindingType.Default, transferMode, instanceContextMode);
		}

		public void AddUdp(Type service, Type contract, string name)
		{
			Add(service, contract, name, BindingType.Udp);
		}

		public void AddDuplex(Type service, Type contract, string name)
		{
			Add(service, contract, name, BindingType.Duplex);
		}

		/// <summary>
		/// Nothing rejects a repeated registration, so adding the same service twice yields two
		/// items.
		/// </summary>
		private void Add(Type service, Type contract, string name, BindingType bindingType = BindingType.Default, TransferMode transferMode = TransferMode.Buffered, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
		{
			Validate(service, contract);
			_collection.Add(new Item(service, contract, name, transferMode, bindingType, instanceContextMode));
			return;
		}

		/// <summary>
		/// A null service or contract type throws ArgumentException, and so does a contract type
		/// that is not an interface; that message includes the type's full name.
		/// </summary>
		private static void Validate(Type service, Type contract)
		{
			if (service == null || contract == null)
			{
				throw new ArgumentException(GARVOLIX.Task.Core.TaskCoreResources.WCFParamsNotExist);
			}

			if (!contract.IsInterface)
			{
				throw new ArgumentException(string.Format(GARVOLIX.Task.Core.TaskCoreResources.ContractNotInterface, contract.FullName));
			}
			return;
		}

		/// <summary>
		/// Having a public GetEnumerator is enough for foreach, even though the class implements no
		/// collection interface.
		/// </summary>
		public IEnumerator<Item> GetEnumerator()
		{
			return _collection.GetEnumerator();
		}

		public enum BindingType
		{
			Default,
			Udp,
			Duplex
		}

		/// <summary>
		/// A single registration; its fields are readonly and are set only by the constructor.
		/// </summary>
		public class Item
		{
			public readonly Type ContractType;
			public readonly Type ServiceType;
			public readonly string ServiceName;
			public readonly TransferMode DataTransferMode;
			public readonly BindingType BindingType;
			public readonly InstanceContextMode InstanceContextMode;

			public Item(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode, BindingType bindingType = BindingType.Default, InstanceContextMode instanceContextMode = InstanceContextMode.PerCall)
			{
				this.ServiceType = serviceType;
				this.ContractType = contractType;
				this.ServiceName = serviceName;
				this.DataTransferMode = dataTransferMode;
				this.BindingType = bindingType;
				this.InstanceContextMode = instanceContextMode;
			}
		}

		private readonly List<Item> _collection = new List<Item>();
	}
}
