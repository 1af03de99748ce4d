/*
 * Turns perimeter objects received as Marshal types into archive tree node data for the base
 * PerimeterController. Each factory wraps the Marshal server, device or channel in a new client
 * object and hands it to the archive Data class. The server is taken from the device, or from the
 * channel's coupled device.
 */
#region using

using System.Windows;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using Timer = System.Threading.Timer;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    public class PerimeterArchiveController : PerimeterController
    {
        #region Constructor
        public PerimeterArchiveController(ITreeViewControlVm treeControl, ModuleBase module) :
            base(treeControl, module)
        {
        }
        #endregion

        #region Overrides of PerimeterController

        /// <summary>
        /// The empty body means stream status changes produce no tree update from this controller.
        /// </summary>
        protected override void OnStreamStatusChanged(PerimeterStreamStatusChangedEventArgs data)
        {

        }

        protected override ServerNodeDataBase GetServerNode(MarshalConfigServer server, bool isActive = true)
        {
            return new ServerNodeData(new clConfigServer(server), isActive);
        }

        protected override DeviceNodeDataBase GetDeviceNode(MarshalDevice device)
        {

            return new DeviceNodeData(new clConfigServer(device.Server), new clDevice(device));
        }

        protected override ChannelNodeDataBase GetChannelNode(MarshalChannel channel)
        {
            // Uses the constructor without a date, so the channel node receives today's date.
            return new ChannelNodeData(new clConfigServer(channel.CoupledDevice.Server), new clDevice(channel.CoupledDevice), new clChannel(channel));
        }

        #endregion
    }
}
