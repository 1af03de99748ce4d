/*
 * Builds the alarm input tree. The root lists devices from every known server directly, and each
 * device expands into one node per alarm input. Devices are kept only if they have alarm inputs
 * and the current user has rights to their channels. Kept devices become device nodes through the
 * inherited archive GetDeviceNode. Alarm nodes are leaves that carry the device, the input number
 * and the device node's enabled flag.
 */
#region using

using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms
{
    public class AlarmNumberScenario : WithoutRemovedDevicesScenario
    {
        #region
        protected override void AddForRootNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            RootNodeData rootNodeData = nodeViewData.NodeData as RootNodeData;
            if (rootNodeData == null)
            {
                return;
            }

            // Admins see every device that has alarm inputs. Other users see only devices that
            // have at least one of the channels assigned to their account.
            bool isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
            var channels = CurrentUserHelper.GetCurrentUser().Channels;

            foreach (ServerMetadata serverMetadata in ServerHolder.Instance.GetAll())
            {
                foreach (clDevice device in clPerimeter.GetDevices(serverMetadata.ServerId))
                {
                    // A device reporting zero or a negative number of alarm inputs is skipped
                    // whatever the user's rights.
                    if (device.AlarmInPortNum <= 0 || (!isAdmin && !device.HasAnyChannel(channels)))
                    {
                        continue;
                    }

                    DeviceNodeDataBase deviceNodeData = this.GetDeviceNode(device.Server, device, serverMetadata.IsActive, providerData);
                    NodeViewData deviceNodeViewData = new NodeViewData(deviceNodeData, providerData, NodeStatus.CollapsedWithChildren);
                    result.Add(deviceNodeViewData);
                }
            }
        }

        protected override void AddForDeviceNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            DeviceNodeDataBase parameters = nodeViewData.NodeData as DeviceNodeDataBase;
            if (parameters == null)
            {
                return;
            }
            // Numbers start at 1 and include AlarmInPortNum, so a device with 4 alarm inputs
            // yields nodes 1, 2, 3 and 4, and a device with 0 yields none.
            for (int i = 1; i <= parameters.Device.AlarmInPortNum; i++)
            {
                DeviceAlarmNumberNode alarm = new DeviceAlarmNumberNode(parameters.Device, i, parameters.IsEnabled);
                NodeViewData viewData = new NodeViewData(alarm, providerData, NodeStatus.Empty);
                result.Add(viewData);
            }
        }

        #endregion

        #region Overrides of IScenario

        public override string ID
        {
            get
            {
                return "ConfigAlarms.AlarmNumberScenario";
            }
        }

        #endregion
    }
}
