/*
 * Buffering state of one video cell. Its constructor hides the player and shows a buffering
 * message in the shared label. PlayNextFile chooses the next state from the playlist file's status
 * and installs it on the shared context. That new state then handles the seek. Until the player
 * raises OnStopTranslator, the handler registered here stays attached. When the event fires, the
 * handler moves the context to the server-disabled state.
 */
using System;
using GARVOLIX.Controls.Player.VideoPanel.PlayLists;
using GARVOLIX.MediaSource;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Player.VideoPanel.VideoStates
{
    public class VideoBufferingState : VideoState
    {
        #region constructors

        /// <summary>
        /// The copy constructor carries over the context, player and label, so every state acts on
        /// the same cell.
        /// </summary>
        public VideoBufferingState(VideoState state) : this(state.VideoContext, state.Player, state.LabelInfo)
        {
        }

        public VideoBufferingState(VideoStreamContext context, MediaPlayer player, Label labelInfo)
            : base(context, player, labelInfo)
        {
            Player.Visibility = Visibility.Hidden;
            LabelInfo.Visibility = Visibility.Visible;
            LabelInfo.Content = "Буферизация видео....";
        }

        #endregion

        public override void PlayNextFile(TimeSpan timeSeek)
        {
            // Removing the handler before adding it keeps exactly one subscription, even when
            // PlayNextFile runs repeatedly.
            Player.OnStopTranslator -= Player_OnStopTranslator;
            Player.OnStopTranslator += Player_OnStopTranslator;
            // Error, Exist, NotFound, MediaEnded and ServerDisable each pick their own state;
            // Unknown and NotExist fall to the not-exists state.
            switch (VideoContext.PlayList.File.Status)
            {
                case PlayListFileStatus.Error:
                    VideoContext.State = new VideoErrorState(this);
                    break;
                case PlayListFileStatus.Exist:
                    VideoContext.State = new VideoPlayState(this);
                    break;
                case PlayListFileStatus.NotFound:
                    VideoContext.State = new VideoNotFoundState(this);
                    break;
                case PlayListFileStatus.MediaEnded:
                    VideoContext.State = new VideoMediaEndedState(this);
                    break;
                case PlayListFileStatus.ServerDisable:
                    VideoContext.State = new VideoServerDisableState(this);
                    break;
                default:
                    VideoContext.State = new VideoNotExistsState(this);
                    break;
            }
                // The call goes to the newly installed state, not to this one; for Exist, that
                // state opens the stream at timeSeek.
                VideoContext.State.PlayNextFile(timeSeek);
        }

        void Player_OnStopTranslator(object sender, EventArgs e)
        {
            // The handler detaches itself first, so a second stop event cannot switch states
            // again. It stays attached after the switch above, so a stop raised while a later
            // state is active still lands here.
            Player.OnStopTranslator -= Player_OnStopTranslator;
            VideoContext.State = new VideoServerDisableState(this);
            VideoContext.State.PlayNextFile(TimeSpan.Zero);
        }
        
    }
}
