/*
 * Error state of a video cell: it hides the player and shows a cannot-play message. PlayNextFile
 * ignores timeSeek and passes null to Open without calling Play.
 */
using System;
using GARVOLIX.MediaSource;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoErrorState : VideoState
    {
        #region constructors

        public VideoErrorState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoErrorState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Hidden;
            LabelInfo.Visibility = Visibility.Visible;
            LabelInfo.Content = "Невозможно воспроизвести файл";
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            Player.Open(null);
        }
    }
}
