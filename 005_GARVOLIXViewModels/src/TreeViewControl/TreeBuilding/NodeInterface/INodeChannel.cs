/*
 * Exposes one clChannel, the same shape as IExportEventFiles and INodeExportChannel.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeChannel
    {
        clChannel Channel { get; }
    }
}
