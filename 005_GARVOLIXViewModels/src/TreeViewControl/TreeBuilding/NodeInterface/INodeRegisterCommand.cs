/*
 * Internal contract with one CanRegister test on ItemData, the same signature as
 * ICommandBase.CanRegister.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    interface INodeRegisterCommand
    {
        bool CanRegister(ItemData data);
    }
}
