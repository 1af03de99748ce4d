/*
 * State used when no video exists, and the fallback for Unknown or NotExist file status. It hides
 * the player and shows a no-video message. PlayNextFile ignores timeSeek, opens a factory media
 * source built from vendor type and server id, then plays.
 */
using System;
using GARVOLIX.MediaSource;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoNotExistsState : VideoState
    {
        #region constructors

        public VideoNotExistsState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoNotExistsState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Hidden;
            LabelInfo.Visibility = Visibility.Visible;
            LabelInfo.Content = "Видео отсутствует";
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            Player.Open(MediaSourceFactory.GetMediaSource(VideoContext.VendorType, VideoContext.Server.ServerId));
            Player.Play();
        }
    }
}
