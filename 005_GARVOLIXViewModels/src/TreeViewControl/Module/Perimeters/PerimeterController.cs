/*
 * Keeps a perimeter tree in step with server, device, channel and stream changes. The constructor
 * subscribes to the event producer, whose server events arrive through ConsumeEvent, and to four
 * SystemPerimeters events whose handlers forward to virtual On methods. Each handler builds node
 * data through the abstract factories, finds the matching node with GetNodeByData, and then either
 * updates that node or calls PartialRefreshInternal. Device and channel changes are applied only
 * for admins or for users who hold one of the affected channels. Dispose undoes every
 * subscription.
 */
using System;
using System.Linq;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Helper;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects.Tasks.Events;
using System.Windows;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
	public abstract class PerimeterController : TreeController, IEventConsumer
	{
		#region Const

		/// <summary>
		/// Subscription handle returned by the event producer, released first in Dispose.
		/// </summary>
		private readonly EventSubscription _eventProducer;

		#endregion

		#region Services

		private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

		#endregion

		#region Sync objects

		/// <summary>
		/// Serializes stream-status updates, so that changing a node's status and copying its image
		/// keys happen as one step.
		/// </summary>
		private readonly object _lockChangedStatus = new object();

		#endregion

		#region Abstract

		/// <summary>
		/// Subclasses decide the concrete node types. These factories build both the nodes that are
		/// inserted and the keys used to find existing nodes.
		/// </summary>
		protected abstract ServerNodeDataBase GetServerNode(MarshalConfigServer server, bool isActive = true);

		protected abstract DeviceNodeDataBase GetDeviceNode(MarshalDevice device);

		protected abstract ChannelNodeDataBase GetChannelNode(MarshalChannel channel);

		#endregion

		protected PerimeterController(ITreeViewControlVm treeControl, ModuleBase module) : base(treeControl, module)
		{
            // Subscribing here means events can arrive as soon as the constructor body runs,
            // before any subclass constructor body.
            _eventProducer = EventProducer.Instance.Subscribe(this);

			_systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
			_systemPerimeters.OnPerimeterDeviceStatusChanged += _systemPerimeters_OnDeviceStatusChanged;
			_systemPerimeters.OnPerimeterStreamStatusChanged += _systemPerimeters_OnStreamStatusChanged;
			_systemPerimeters.OnPerimeterChannelChanged += _systemPerimeters_OnPerimeterChannelChanged;
		}

		#region _systemPerimeters event

		void _systemPerimeters_OnPerimeterChanged(object sender, MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterChangedEventArgs e)
		{
			// Events with no payload are dropped instead of reaching the virtual handler.
			if (e.EventChanged == null) return;
			OnPerimeterChanged(e.EventChanged);
		}

		void _systemPerimeters_OnPerimeterChannelChanged(object sender, MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterChannelChangedEventArgs e)
		{
			if (e.EventChanged == null) return;
			OnPerimeterChannelChanged(e.EventChanged);
		}

		void _systemPerimeters_OnDeviceStatusChanged(object sender, MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterDeviceStatusChangedEventArgs e)
		{
			if (e.EventChanged == null) return;
			OnDeviceStatusChanged(e.EventChanged);
		}

		/// <summary>
		/// Unlike the other three handlers, this one forwards the event args themselves and has no
		/// null check.
		/// </summary>
		void _systemPerimeters_OnStreamStatusChanged(object sender, TaskClient.Perimeters.PerimeterEventArgs.PerimeterStreamStatusChangedEventArgs e)
		{
			OnStreamStatusChanged(e);
		}

		#endregion

		#region Notification servers

		/// <summary>
		/// A server going inactive disables its node; its children stay in the tree. A server
		/// becoming active is enabled if present, or added as a new top-level node with no parent.
		/// </summary>
		protected virtual void ServerNodeStateExecute(NodeStateChanged eventData)
		{
			if (!eventData.IsActive)
			{
				// Searches all server-capable nodes by ServerId; the active branch instead looks
				// only among top nodes by full data equality.
				var node = _treeControl.GetNodes<INodeServer>().FirstOrDefault(n => ((INodeServer)n.NodeData).Server.ServerId.Equals(eventData.ServerId));
				if (node != null)
				{
					node.IsEnabled = false;
				}
			}
			else
			{
				var configServer = GetServerNode(eventData);
				var internalNode = _treeControl.GetTopNodes().GetNodeByData(configServer);
				if (internalNode != null)
				{
					internalNode.IsEnabled = true;
				}
				else
				{
					PartialRefreshInternal(configServer, null, true);
				}
			}
		}

		protected virtual void ServerDataChangedExecute(NodeDataChanged eventData)
		{
			var serverNode = GetServerNode(eventData);
			var currentNode = _treeControl.GetTopNodes().GetNodeByData(serverNode);
			var server = eventData.Server;

			if (currentNode != null)
			{
				currentNode.NodeCaption = server.DisplayName;
				currentNode.UpdateHint(server.DisplayName);
			}
			else
			{
				// The node is missing, so it is added with the server's current live state, where
				// the enabled flag above does not apply.
				var isActive = IsCheckEnabled(server);
				PartialRefreshInternal(serverNode, null, isActive);
			}
		}

		#endregion

		#region PerimeterChanged

		/// <summary>
		/// A perimeter change for a device whose server is not in the tree adds the server node
		/// alone. Otherwise the device node is refreshed under the existing server.
		/// </summary>
		protected virtual void OnPerimeterChanged(PerimeterChanged data)
		{
			var isActive = IsCheckEnabled(data.Device.Server);
			var currentServer = GetExistServerNode(data.Device.Server);
			if (currentServer == null)
			{
				var serverNode = GetServerNode(data);
				PartialRefreshInternal(serverNode, null, isActive);
				return;
			}

			var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
			var currentChannels = CurrentUserHelper.GetCurrentUser().Channels;
			var deviceNode = GetDeviceNode(data);

			// Non-admin users see a device only if it has at least one of their channels.
			if (isAdmin || deviceNode.Device.HasAnyChannel(currentChannels))
			{
				PartialRefreshInternal(deviceNode, currentServer, isActive);
			}

			// Drops a server node that is left with no children, for example when the user may see
			// none of its devices.
			if (currentServer.Nodes.Count == 0)
			{
				_treeControl.RemoveNode(currentServer, false);
			}
		}

		protected virtual void OnPerimeterChannelChanged(PerimeterChannelEvent data)
		{
			// Channel changes are ignored unless the channel's device node already exists, so they
			// never create missing parents.
			if (data.Channel == null) return;

			var currentDevice = GetExistDeviceNode(data.Channel.CoupledDevice);
			if (currentDevice == null) return;

			var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
			var currentChannels = CurrentUserHelper.GetCurrentUser().Channels;

			if (isAdmin || currentChannels.Contains(data.Channel.Guid))
			{
				PartialRefreshInternal(GetChannelNode(data.Channel), currentDevice, true);
			}
		}

		protected virtual void OnDeviceStatusChanged(PerimeterDeviceStatusChanged data)
		{
			var currentServer = GetExistServerNode(data.Device.Server);
			if (currentServer == null) return;

			var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
			var currentChannels = CurrentUserHelper.GetCurrentUser().Channels;

			var deviceNode = GetDeviceNode(data);

			if (isAdmin || deviceNode.Device.HasAnyChannel(currentChannels))
			{
				PartialRefreshInternal(deviceNode, currentServer, true);
			}
		}

		/// <summary>
		/// Finds the first node whose channel Guid matches. Main-stream status goes to the main
		/// setter, and every other stream type goes to the additional setter.
		/// </summary>
		protected virtual void OnStreamStatusChanged(TaskClient.Perimeters.PerimeterEventArgs.PerimeterStreamStatusChangedEventArgs data)
		{
			var nodes = _treeControl.GetNodes<INodeStreamStatus>();
			if (nodes.Count == 0) return;

			var currentNode = nodes.FirstOrDefault(node => ((INodeStreamStatus)node.NodeData).ChannelGuid == data.ChannelGuid);

			if (currentNode == null) return;

			lock (_lockChangedStatus)
			{
				var nodeData = (INodeStreamStatus)currentNode.NodeData;

				if (data.StreamType == MarshalStreamTypes.MainStream)
				{
					nodeData.SetMainStatus(data.Status);
				}
				else
				{
					nodeData.SetAdditionalStatus(data.Status);
				}

				// The node data recomputes its image keys from the new status; copying them to the
				// view node is what changes the icon shown.
				currentNode.NodeImageKey = nodeData.NodeImageKey;
				currentNode.NodeImageKey2 = nodeData.NodeImageKey2;
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A server unknown to ServerHolder counts as inactive, as does a known but inactive one.
		/// </summary>
		protected virtual bool IsCheckEnabled(MarshalConfigServer configServer)
		{
			var server = ServerHolder.Instance.Get(configServer.ServerId);
			return server != null && server.IsActive;
		}

		#endregion

		#region IEventConsumer


        /// <summary>
        /// Routes the two server event types to their handlers; each Consume call handles only its
        /// matching type.
        /// </summary>
        public void ConsumeEvent(EventDataBase eventData)
		{
            eventData.Consume<NodeDataChanged>(ServerDataChangedExecute);
            eventData.Consume<NodeStateChanged>(ServerNodeStateExecute);
		}

		#endregion

		#region Get configs

		/// <summary>
		/// Resolves the marshal config from the server id before applying the live active state,
		/// because this event carries only the id.
		/// </summary>
		protected ServerNodeDataBase GetServerNode(NodeStateChanged data)
		{
			var config = clConfigServer.GetByServerId(data.ServerId);
			var server = config.CreateMarshal();
			var isActive = IsCheckEnabled(server);
			return GetServerNode(server, isActive);
		}

		protected ServerNodeDataBase GetServerNode(NodeDataChanged data)
		{
			var isActive = IsCheckEnabled(data.Server);
			return GetServerNode(data.Server, isActive);
		}

		protected ServerNodeDataBase GetServerNode(PerimeterChanged data)
		{
			var isActive = IsCheckEnabled(data.Device.Server);
			return GetServerNode(data.Device.Server, isActive);
		}

		protected DeviceNodeDataBase GetDeviceNode(PerimeterChanged data)
		{
			return GetDeviceNode(data.Device);
		}

		protected DeviceNodeDataBase GetDeviceNode(PerimeterDeviceStatusChanged data)
		{
			return GetDeviceNode(data.Device);
		}

		protected ChannelNodeDataBase GetChannelNode(PerimeterStreamStatusChanged data)
		{
			return GetChannelNode(data.Channel);
		}

		#endregion

		#region Get nodes

		/// <summary>
		/// The true flag only builds a lookup key; matching relies on the node data's equality
		/// check.
		/// </summary>
		protected NodeViewData GetExistServerNode(MarshalConfigServer server)
		{
			var serverData = GetServerNode(server, true);
			return _treeControl.GetTopNodes().GetNodeByData(serverData);
		}

		protected NodeViewData GetExistDeviceNode(MarshalDevice device)
		{
			var deviceData = GetDeviceNode(device);
			return _treeControl.GetTopNodes().GetNodeByData(deviceData);
		}

		#endregion

		/// <summary>
		/// Releases the producer subscription and detaches all four handlers before base cleanup,
		/// so a disposed controller no longer reacts to events.
		/// </summary>
		public override void Dispose()
		{
			_eventProducer.Dispose();

			_systemPerimeters.OnPerimeterChanged -= _systemPerimeters_OnPerimeterChanged;
			_systemPerimeters.OnPerimeterDeviceStatusChanged -= _systemPerimeters_OnDeviceStatusChanged;
			_systemPerimeters.OnPerimeterStreamStatusChanged -= _systemPerimeters_OnStreamStatusChanged;
			_systemPerimeters.OnPerimeterChannelChanged -= _systemPerimeters_OnPerimeterChannelChanged;

			base.Dispose();
		}
	}
}
