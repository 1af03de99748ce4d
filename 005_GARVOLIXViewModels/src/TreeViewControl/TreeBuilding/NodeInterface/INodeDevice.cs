/*
 * Exposes one clDevice for a node.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeDevice
    {
        clDevice Device { get; }
    }
}
