/*
 * Chooses RtspPlaylist when the channel's coupled device has RtspEnabled set, and SdkPlaylist
 * otherwise, passing the channel and working interval unchanged.
 */
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    public class PlaylistFactory : IPlaylistFactory
    {
        public IPlaylist CreatePlaylist(clChannel channel, ITimeInterval workingInterval)
        {
            if (channel.CoupledDevice.RtspEnabled)
            {
                return new RtspPlaylist(channel, workingInterval);
            }
            else
            {
                return new SdkPlaylist(channel, workingInterval);
            }
        }
    }
}
