/*
 * Keeps an ordered list of service registrations, each pairing an implementation type with its
 * contract interface, endpoint name, transfer mode and UDP flag. Every Add overload funnels into
 * the one that validates both types before appending. The list is exposed through GetEnumerator so
 * callers can walk a holder with foreach.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;


namespace GARVOLIX.TaskClient.Core.Wcf.Poll.Holders
{
	public abstract class NodeBaseHolder
	{
		private readonly List<Item> _collection = new List<Item>();

		public class Item
		{
			public readonly Type ServiceType;
			public readonly Type ContractType;
			public readonly string ServiceName;
			public readonly TransferMode DataTransferMode;
			public readonly bool IsUdp;

			public Item(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode, bool isUdp = false)
			{
				ServiceType = serviceType;
				ContractType = contractType;
				ServiceName = serviceName;
				DataTransferMode = dataTransferMode;
				IsUdp = isUdp;
			}
		}


		public void Add(Type service, Type contract, string name, TransferMode transferMode = TransferMode.Buffered)
		{
			Add(service, contract, name, false, transferMode);
		}

		public void Add(Type service, Type contract, string name, bool isUdp, TransferMode transferMode = TransferMode.Buffered)
		{
			Validate(service, contract);
			_collection.Add(new Item(service, contract, name, transferMode, isUdp));
		}

		/// <summary>
		/// Resolves the service type by name with Type.GetType. A null result, for example from an
		/// assembly that can't be loaded, fails here with an ApplicationException instead of later
		/// at hosting time.
		/// </summary>
		public void Add(string serviceTypeName, Type contract, string name, TransferMode transferMode = TransferMode.Buffered)
		{
			var type = Type.GetType(serviceTypeName);
			if (type == null)
				throw new ApplicationException("WCFRegisterTypeLoadingFailedFormat(serviceTypeName)");

			Add(type, contract, name, transferMode);
		}

		private static void Validate(Type service, Type contract)
		{
			// Rejects null types and any contract that is not an interface, since the contract
			// type is later turned into an endpoint contract description.
			if (service == null || contract == null)
				throw new ArgumentException("WCFParamsNotExist");
			if (!contract.IsInterface)
				throw new ArgumentException("ContractNotInterfaceFormat(contract.FullName)");
		}

		/// <summary>
		/// A public GetEnumerator of this shape is enough for foreach, which is how WcfStarter
		/// walks ServiceHolder.Instance; entries come out in registration order.
		/// </summary>
		public IEnumerator<Item> GetEnumerator()
		{
			return _collection.GetEnumerator();
		}
	}
}
