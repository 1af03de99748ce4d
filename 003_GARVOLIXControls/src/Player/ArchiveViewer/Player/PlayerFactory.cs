/*
 * Picks a native player from the media source type: RTSP file sources get an RtspPlayer, and every
 * other source, including null, gets an SdkPlayer.
 */
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Rtsp;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Player;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Player
{
	/// <summary>
	/// Фабрика для созданий плееров.
	/// </summary>
	public class PlayerFactory : IPlayerFactory
	{
		public INativePlayer CreatePlayerForMediaSource(IMediaSource mediaSource)
		{
			if (mediaSource is IRtspFileMediaSource)
			{
				return new RtspPlayer();
			}
			else
			{
				return new SdkPlayer();
			}		 
		}
	}
}
