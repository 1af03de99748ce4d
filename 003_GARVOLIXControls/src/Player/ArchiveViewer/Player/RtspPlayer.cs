/*
 * Plays RTSP archive sources by forwarding play and speed requests straight to the open source,
 * and accepts only IRtspFileMediaSource.
 */
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Rtsp;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Player
{
    public class RtspPlayer : BasePlayer
    {
        public override Task<bool> PlayAsync(CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                // The last accepted speed is applied before Play, so playback starts at that rate,
                // 1 by default.
                CurrentSource.SetPlaybackSpeed(_speed);
                CurrentSource.Play();

                return true;
            }, token);
        }

        public override Task<bool> SetPlaybackSpeedAsync(double speed, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                // The requested speed is stored only after the source takes it; with no open
                // source, _speed keeps its old value.
                CurrentSource.SetPlaybackSpeed(speed);
                _speed = speed;

                return true;
            }, token);
        }


        public override bool CompatibleWithSource(IMediaSource source)
        {
            return source is IRtspFileMediaSource;
        }
    }
}
