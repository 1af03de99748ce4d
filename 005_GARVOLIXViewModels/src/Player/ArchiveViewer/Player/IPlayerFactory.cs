/*
 * Factory that creates a native player for a given media source.
 */
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Player
{
    public interface IPlayerFactory
    {
        INativePlayer CreatePlayerForMediaSource(IMediaSource mediaSource);
    }
}
