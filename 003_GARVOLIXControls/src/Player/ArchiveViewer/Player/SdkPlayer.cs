/*
 * Plays SDK archive sources, whose speed changes only one step at a time. SetPlaybackSpeedAsync
 * turns a requested rate into a count of increase or decrease steps, and PlayAsync starts playback
 * and then restores the stored speed and the zoom.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Sdk;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Player
{
    public class SdkPlayer : BasePlayer
    {
        public override Task<bool> PlayAsync(CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                CurrentSource.Play();

                // Waits for the speed task with the caller's token while the inner task itself
                // gets CancellationToken.None, so cancelling stops the wait but not the speed
                // change.
                SetPlaybackSpeedAsync(_speed, CancellationToken.None).Wait(token);

                ZoomController.Restore();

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

                // Steps are base-2 logarithms truncated to int: going from ratio 1 to speed 4
                // gives 0 and 2, so two increases; speed 0.5 gives -1, so one decrease; speed 3
                // truncates to 1, the same as 2.
                var currentSpeed = (int)Math.Log(CurrentSource.SpeedRatio, 2);
                var expextedSpeed = (int)Math.Log(speed, 2);

                for (var i = 0; i < Math.Abs(expextedSpeed - currentSpeed); i++)
                {
                    if (expextedSpeed - currentSpeed > 0)
                    {
                        ((ISdkFileMediaSource)CurrentSource).IncreasePlaybackSpeed();
                    }
                    else
                    {
                        ((ISdkFileMediaSource)CurrentSource).DecreasePlaybackSpeed();
                    }
                }

                // Stores the ratio the source reports after stepping, not the requested speed.
                _speed = CurrentSource.SpeedRatio;

                return true;
            }, token);
        }


        public override bool CompatibleWithSource(IMediaSource source)
        {
            return source is ISdkFileMediaSource;
        }

        public override void SetAspectRatio(bool isOriginal)
        {
            base.SetAspectRatio(isOriginal);
            if (CurrentSource == null || CurrentSource.IsDisposed)
            {
                return;
            }
            CurrentSource.SetAspectRatio(isOriginal);
        }
    }
}
