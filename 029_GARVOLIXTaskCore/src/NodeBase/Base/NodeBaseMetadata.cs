/*
 * Describes one remote node: its address, IP, port, derived id and a WCF client endpoint
 * configuration, plus a per-node cache of channel factories and a lock-guarded count of executing
 * tasks. The constructors derive ServerId as "ip:port" and build the endpoint config from the
 * address. Factories made from that config get the custom endpoint behaviors and the
 * NetDataContract serializer, and are opened before being handed out.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using System.Threading;
using System.ServiceModel.Description;

namespace GARVOLIX.Task.Core.NodeBase.Base {
	public abstract class NodeBaseMetadata {
		public ClientEndpointElement Config;

		public virtual bool IsActive { get; set; }
		public string ServerId { get; protected set; }
		public string Address { get; set; }
		public string IP { get; protected set; }
		public ushort Port { get; protected set; }
		public string Role { get; protected set; }
		public int IdProccess { get; set; }
		public string ServiceDisplayName { get; set; }

		/// <summary>
		/// One factory per endpoint name, shared by every caller of this node.
		/// </summary>
		protected readonly ConcurrentDictionary<string, ChannelFactory> _channelFactories = new ConcurrentDictionary<string, ChannelFactory>();
		protected readonly ReaderWriterLockSlim _epcLock = new ReaderWriterLockSlim();
		/// <summary>
		/// Written and read only through _epcLock; SetInactive on the holder resets it to 0.
		/// </summary>
		protected int _executingTaskCount = 0;

		protected NodeBaseMetadata(string address, string ip, ushort port) {
			ExceptionHelper.ThrowIfArgumentIsNull(address, "address");
			ExceptionHelper.ThrowIfArgumentIsNull(ip, "ip");
			ExceptionHelper.ThrowIfArgumentIsNull(port, "port");
			Address = address;
			Port = port;
			IP = ip;
			if (Config == null) {
				Config = CreateClientEndpointElement(Address, IP, Port);
			}
			ServerId = CreateServerId(ip, port);
			ServiceDisplayName = ServerId;
		}

		protected NodeBaseMetadata(string address, string protocol, string ip, ushort port)
			: this(GetAddress(address, protocol, ip, port), ip, port) {
			ExceptionHelper.ThrowIfArgumentIsNull(protocol, "protocol");
		}

		protected string CreateServerId(string ip, ushort port) {
			return ip + ":" + port;
		}

		protected ClientEndpointElement CreateClientEndpointElement(string address, string ip, ushort port) {
			var config = new ClientEndpointElement {
				Ip = ip,
				Protocol = WCFAutomationHelper.GetProtocolFromAddress(address),
				Port = port,
			};
			return config;
		}

		private static string GetAddress(string address, string protocol, string ip, ushort port) {
			if (!string.IsNullOrEmpty(address)) {
				return address;
			}
			return string.Format("{0}://{1}:{2}", protocol, ip, port);
		}

		public ChannelFactory<T1> AcquireChannelFactory<T1>(string wcfEndpointName, TransferMode transferMode) {
			// The cache is keyed by endpoint name alone, so later calls get the first factory
			// whatever transferMode they pass, and a different T1 for the same name fails the
			// cast. When two threads race, GetOrAdd may run the creator twice and keep one result.
			return (ChannelFactory<T1>)_channelFactories.GetOrAdd(wcfEndpointName, (en) => GetChannelFactory<T1>(en, transferMode));
		}

		/// <summary>
		/// Forgets the factory of the endpoint: the next call makes a new one.
		/// </summary>
		public void ReleaseChannelFactory(string wcfEndpointName) {
			ChannelFactory factory;
			_channelFactories.TryRemove(wcfEndpointName, out factory);
		}

		private ChannelFactory<T> GetChannelFactory<T>(string wcfEndpointName, TransferMode transferMode) {
			var epa = WCFAutomationHelper.GetEndpointAddress(wcfEndpointName, Config);
			// The binding comes from Config and the given transferMode, the address from the
			// endpoint name and Config.
			var factory = new ChannelFactory<T>(WCFAutomationHelper.GetBinding(Config, transferMode), epa);
			ChangeBehaviors(factory);
			return factory;
		}

		public DuplexChannelFactory<T1> AcquireChannelFactory<T1>(string wcfEndpointName, InstanceContext typeCallback) {
			// Duplex factories are not cached: every call builds and opens a new one with a
			// buffered binding.
			return (DuplexChannelFactory<T1>)GetChannelFactory<T1>(wcfEndpointName, typeCallback);
		}

		private ChannelFactory<T> GetChannelFactory<T>(string wcfEndpointName, InstanceContext typeCallback, TransferMode transferMode = TransferMode.Buffered) {
			var epa = WCFAutomationHelper.GetEndpointAddress(wcfEndpointName, Config);
			var factory = new DuplexChannelFactory<T>(typeCallback, WCFAutomationHelper.GetDuplexBinding(Config, transferMode), epa);
			ChangeBehaviors(factory);
			return factory;
		}

		private void ChangeBehaviors<T>(ChannelFactory<T> factory) {
			factory.Endpoint.Behaviors.Add(CustomRequestInstance.Instance);
			factory.Endpoint.Behaviors.Add(new ExceptionMarshallingBehavior());

			foreach (OperationDescription od in factory.Endpoint.Contract.Operations) {
				DataContractSerializerOperationBehavior dsOperationBehavior = od.Behaviors.Find<DataContractSerializerOperationBehavior>();
				if (dsOperationBehavior != null) {
					// The replacement goes in at the same index, so the order of the other
					// operation behaviors is kept.
					int index = od.Behaviors.IndexOf(dsOperationBehavior);
					od.Behaviors.Remove(dsOperationBehavior);
					od.Behaviors.Insert(index, new NetDataContractSerializerOperationBehavior(od));
				}
				// Mono's description holds no DataContractSerializerOperationBehavior to replace: the serializer is added.
				else od.Behaviors.Add(new NetDataContractSerializerOperationBehavior(od));
			}

			// Mono's transaction flow element (in every net.tcp binding) opens a TransactionScope over a new transaction
			// when the factory opens, and leaves it as the thread's ambient transaction, in which the thread's later
			// database connections would enlist and never commit: the factory is opened here and the thread keeps its own.
			var ambient = System.Transactions.Transaction.Current;
			factory.Open();
			System.Transactions.Transaction.Current = ambient;
		}

		public void SetExecutingTaskCount(int count) {
			using (ReaderWriterLockService.GetWriter(_epcLock)) {
				_executingTaskCount = count;
			}
		}

		public int GetExecutingTasksCount() {
			int count;
			using (ReaderWriterLockService.GetReader(_epcLock)) {
				count = _executingTaskCount;
			}
			return count;
		}
	}
}
