/*
 * Tree command for reconnecting a device. It registers only while UserSecurityOperationsHelper
 * reports online operations as available, and it shows a localized device-reconnected label.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Commands.DeviceReconnect
{
    public class DeviceReconnectCommand : Command
    {
        public override bool CanRegister(ItemData data)
        {
            // The item data is ignored, so the check is the same for every node.
            return UserSecurityOperationsHelper.IsOnlineAvailable;
        }

        public override string Text { get { return Resources.TreeViewModel_DeviceNode_DeviceReconnected; } }
    }
}
