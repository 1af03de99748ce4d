/*
 * Shared register rule for expand and collapse: offered only for non-leaf items that are not
 * ConfigDevices DeviceNodeData. If the item implements INodeRegisterCommand, it must also agree.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ExpandCollapse
{
    public abstract class ExpandCollapseCommandBase : Command
    {
        #region public

        public override bool CanRegister(ItemData data)
        {
            INodeRegisterCommand registerCommand = data as INodeRegisterCommand;
            return (!(data is INodeLeaf)) && (registerCommand == null || registerCommand.CanRegister(data)) && (!(data is DeviceNodeData));
        }

        #endregion
    }

}
