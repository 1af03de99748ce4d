/*
 * State after playback reaches the end of the media: it hides both the player and the label.
 * PlayNextFile ignores timeSeek and the file path. It opens a media source from the factory, keyed
 * only by vendor type and server id, then starts playing.
 */
using System;
using GARVOLIX.MediaSource;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoMediaEndedState : VideoState
    {
        #region constructors

        public VideoMediaEndedState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoMediaEndedState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Hidden;
            LabelInfo.Visibility = Visibility.Hidden;
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            Player.Open(MediaSourceFactory.GetMediaSource(VideoContext.VendorType, VideoContext.Server.ServerId));
            Player.Play();
        }
    }
}
