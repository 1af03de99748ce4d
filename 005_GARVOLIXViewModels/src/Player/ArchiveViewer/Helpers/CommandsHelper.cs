/*
 * Turns a tree node into the viewer command that opens it, or null when the node is neither
 * playable nor a channel.
 */
using GARVOLIX.ViewModels.Player.ArchiveViewer.Commands;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Helpers
{
    public static class CommandsHelper
    {
        public static IViewerCommand ToViewerCommand(this NodeViewData node)
        {

            // Checked first, so a node that is both playable and a channel opens as a record at
            // its start time.
            var rec = node.NodeData as INodeDataPlay;
            if (rec != null)
            {
                return new OpenRecord(rec.Event.Channel, rec.StartTime);
            }
            if (node.NodeData is INodeChannel)
            {
                return new OpenChannel(((INodeChannel)node.NodeData).Channel);
            }
            return null;
        }
    }
}
