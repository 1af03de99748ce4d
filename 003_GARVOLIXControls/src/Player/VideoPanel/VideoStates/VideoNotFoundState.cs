/*
 * State used when the playlist file is not found, entered from buffering or redirected from the
 * play state. It hides the player and shows a not-found message. PlayNextFile ignores timeSeek,
 * opens a factory media source from vendor type and server id, then plays.
 */
using System;
using GARVOLIX.MediaSource;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoNotFoundState : VideoState
    {
        #region constructors

        public VideoNotFoundState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoNotFoundState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Hidden;
            LabelInfo.Visibility = Visibility.Visible;
            LabelInfo.Content = "Файл не найден";
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            Player.Open(MediaSourceFactory.GetMediaSource(VideoContext.VendorType, VideoContext.Server.ServerId));
            Player.Play();
        }
    }
}
