/*
 * Reuses the perimeter tree behaviour for the device configuration module and replaces only the
 * device and channel factories. Because this file imports the ConfigDevices data namespace,
 * DeviceNodeData and ChannelNodeData resolve to that module's node types, such as the draggable
 * leaf channel node. Server nodes still come from the inherited TreePerimeterController factory.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices
{
	public class ConfigDevicesController : TreePerimeterController
	{
		public ConfigDevicesController(ITreeViewControlVm treeControl, ModuleBase module)
			: base(treeControl, module)
		{
		}

		protected override DeviceNodeDataBase GetDeviceNode(MarshalDevice device)
		{
			return new DeviceNodeData(new clConfigServer(device.Server), new clDevice(device), true);
		}

		/// <summary>
		/// The same factory backs GetExistDeviceNode-style lookups and refreshes, so the node type
		/// built here must match the one already in the tree.
		/// </summary>
		protected override ChannelNodeDataBase GetChannelNode(MarshalChannel channel)
		{
			return new ChannelNodeData(
				new clConfigServer(channel.CoupledDevice.Server),
				new clDevice(channel.CoupledDevice),
				new clChannel(channel), true);
		}
	}
}
