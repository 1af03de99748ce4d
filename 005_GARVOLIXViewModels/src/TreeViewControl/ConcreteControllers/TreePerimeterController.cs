/*
 * Supplies the factories that the perimeter controller calls to turn marshalled servers, devices
 * and channels into tree node data. Each factory wraps the marshal object in its client-side
 * counterpart. Device and channel nodes also carry their parent server, and the channel node its
 * device, so a node can later be matched by ids. Device and channel nodes are always created
 * enabled.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers
{
	public class TreePerimeterController : PerimeterController
	{
		public TreePerimeterController(ITreeViewControlVm treeControl, ModuleBase module)
			: base(treeControl, module)
		{
		}

		/// <summary>
		/// The isActive value comes from the caller: event handlers pass the server's live state,
		/// while existing-node lookups pass true.
		/// </summary>
		protected override ServerNodeDataBase GetServerNode(MarshalConfigServer server, bool isActive = true)
		{
			return new ServerNodeData(new clConfigServer(server), isActive);
		}

		protected override DeviceNodeDataBase GetDeviceNode(MarshalDevice device)
		{
			return new DeviceNodeData(new clConfigServer(device.Server), new clDevice(device), true);
		}

		protected override ChannelNodeDataBase GetChannelNode(MarshalChannel channel)
		{
			return new ChannelNodeData(
				new clConfigServer(channel.CoupledDevice.Server),
				new clDevice(channel.CoupledDevice),
				new clChannel(channel), true);
		}
	}
}
