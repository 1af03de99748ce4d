/*
 * Viewer command carrying only a channel, adding nothing to the base.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Commands
{
    public class OpenChannel : BaseOpenCommand
    {
        public OpenChannel(clChannel channel) : base(channel)
        {
        }
    }
}
