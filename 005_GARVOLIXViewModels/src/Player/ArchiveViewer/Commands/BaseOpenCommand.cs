/*
 * Base for viewer commands that target one channel; derived constructors pass the channel up, and
 * the public setter lets callers replace it later.
 */
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Commands
{
    public abstract class BaseOpenCommand : IViewerCommand
    {
        protected BaseOpenCommand(clChannel channel)
        {
            Channel = channel;
        }

        public clChannel Channel { get; set; }
    }
}
