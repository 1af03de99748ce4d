/*
 * Exposes one clChannel, the same shape as INodeChannel and IExportEventFiles.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeExportChannel
    {
        clChannel Channel { get; }
    }
}
