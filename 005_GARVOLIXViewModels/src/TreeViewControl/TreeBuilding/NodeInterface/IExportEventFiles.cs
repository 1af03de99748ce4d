/*
 * Exposes one clChannel, the same shape as INodeChannel and INodeExportChannel.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface IExportEventFiles
    {
        clChannel Channel { get; }
    }
}
