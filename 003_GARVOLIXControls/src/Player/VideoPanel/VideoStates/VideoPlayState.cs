/*
 * Playing state of a video cell: the constructor shows the player and hides the label.
 * PlayNextFile streams the current playlist file from the server, starting at timeSeek. If the
 * file has been marked not found in the meantime, it hands over to the not-found state instead.
 */
using System;
using System.Windows.Controls;
using GARVOLIX.Controls.Player.VideoPanel.PlayLists;
using System.Windows;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoPlayState : VideoState
    {
        #region constructors

        public VideoPlayState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoPlayState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Visible;
            LabelInfo.Visibility = Visibility.Hidden;
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            // The status is checked again here because this state may have been installed earlier.
            // A NotFound status moves the cell to the not-found state, which then handles the
            // call.
            if(VideoContext.PlayList.File.Status == PlayListFileStatus.NotFound)
            {
                VideoContext.State = new VideoNotFoundState(this);
                VideoContext.State.PlayNextFile(timeSeek);
            }
            else
            {
                // The stream opens at the file's raw path with the cell's vendor type and server
                // id, starting at timeSeek.
                Player.Open(MediaSourceFactory.CreateFromServerFileStream(VideoContext.PlayList.File.PathRaw, VideoContext.VendorType,
                                                                          VideoContext.Server.ServerId,
                                                                          timeSeek, 0));
                Player.Play();
            }
        }
    }
}
