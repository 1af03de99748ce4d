/*
 * Replaces a cell's media source with a freshly created one for the new stream type. Start, on a
 * background task, creates an RTSP or retranslator source for the channel, subscribes to its
 * stream-info event, opens it on the given handle, starts playback and returns the new source. The
 * switch only counts as done later, when stream info first shows a positive bitrate or fps. At
 * that point the old source is closed and OnExecuted fires, which ChangeStreamContext waits for.
 * Cancellation at any checkpoint disposes the new source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Exceptions;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources;


namespace GARVOLIX.Controls.Surveillance.ChangeStreamStrategy
{
    public class NewMediaSourceStrategy : IChangeStreamStrategy, IDisposable
    {
        /// <summary>
        /// The source being replaced; it is closed only in mediaSourceStream_InfoChanged, after the
        /// new stream reports data, never in Start.
        /// </summary>
        private readonly IMediaSource _currMediaSource;

        private readonly ISurveillanceCellController _controller;

        private readonly MarshalStreamTypes _newStreamType;

        private readonly IntPtr _handle;

        /// <summary>
        /// Null before Start and again after Dispose; set by Start to the newly created source.
        /// </summary>
        private IStreamMediaSource _mediaSource;

        public NewMediaSourceStrategy(IMediaSource currMediaSource,
                                        ISurveillanceCellController controller,
                                        MarshalStreamTypes newStreamType, IntPtr handle)
        {
            _currMediaSource = currMediaSource;
            _controller = controller;
            _newStreamType = newStreamType;
            _handle = handle;
        }

        private void mediaSourceStream_InfoChanged(object sender, EventArgs e)
        {
            // Info events where both bitrate and fps are zero or less are skipped; one positive
            // value is enough, e.g. bitrate 0 with fps 25 goes on.
            if (_mediaSource.Bitrate <= 0 && _mediaSource.Fps <= 0)
            {
                return;
            }

            // Unsubscribing first means later info changes never close the old source again or
            // raise OnExecuted twice.
            _mediaSource.StreamInfoCahnged -= mediaSourceStream_InfoChanged;

            try
            {
                if (_currMediaSource != null)
                {
                    _currMediaSource.Close();
                }
            }
            finally 
            {
                // In finally so OnExecuted still fires when Close throws; otherwise
                // ChangeStreamContext's continuation would stay blocked until cancelled.
                if (OnExecuted != null)
                {
                    OnExecuted(this, EventArgs.Empty);
                }
            }
        }

        public Task<IMediaSource> Start(CancellationToken token)
        {
            var self = this;

            return Task<IMediaSource>.Factory.StartNew(() =>
                    {
                        try
                        {
                            var videoChannel = self._controller.Channel;
                            var device = videoChannel.CoupledDevice;
                            var vendorId = device.Vendor.Id;
                            var serverId = device.Server.ServerId;

                            self._mediaSource = device.RtspEnabled
                                    ? MediaSourceFactory.CreateFromRtspStream(videoChannel.Guid, _newStreamType, vendorId, serverId, (IStreamObserver)self._controller, 0)
                                    : MediaSourceFactory.CreateFromRetranslatorStream(videoChannel.Guid, _newStreamType, vendorId, serverId, (IStreamObserver)self._controller, 0);

                            token.ThrowIfCancellationRequested();

                            // Subscribing before Open and Play means info raised during those
                            // calls is not missed.
                            self._mediaSource.StreamInfoCahnged += mediaSourceStream_InfoChanged;

                            self._mediaSource.Open(_handle);

                            token.ThrowIfCancellationRequested();

                            self._mediaSource.Play();

                            token.ThrowIfCancellationRequested();


                            // The source is returned before the switch is confirmed;
                            // ChangeStreamContext holds it back until OnExecuted.
                            return _mediaSource;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation detaches the handler and disposes the new source before
                            // rethrowing, so the task ends cancelled.
                            Dispose();
                            throw;
                        }
                    }, token);
        }

        public event EventHandler OnExecuted;

        /// <summary>
        /// Releases only the new source, never _currMediaSource; a second call finds the field null
        /// and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_mediaSource != null)
            {
                _mediaSource.StreamInfoCahnged -= mediaSourceStream_InfoChanged;
                _mediaSource.Dispose();
               _mediaSource = null;
            }
        }
    }
}
