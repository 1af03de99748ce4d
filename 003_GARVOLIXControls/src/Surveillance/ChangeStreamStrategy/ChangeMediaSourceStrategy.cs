/*
 * Switches an existing stream media source to another stream type in place, on a background task.
 * Start asks the source to change type and, whatever the outcome, updates the retranslator reader
 * info for the controller with the new type. A false return becomes a BusinessLogicException.
 * Otherwise the task checks cancellation, raises OnExecuted and returns the same source object,
 * and ChangeStreamContext waits for both the task and that event.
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
    public class ChangeMediaSourceStrategy : IChangeStreamStrategy, IDisposable
    {
        private readonly IStreamMediaSource _mediaSource;

        private readonly ISurveillanceCellController _controller;

        private readonly MarshalStreamTypes _newStreamType;

        public ChangeMediaSourceStrategy(IMediaSource mediaSource, ISurveillanceCellController controller, MarshalStreamTypes newStreamType)
        {
            // The cast throws here, at construction rather than in Start, when the source is not
            // an IStreamMediaSource.
            _mediaSource = (IStreamMediaSource)mediaSource;
            _controller = controller;
            _newStreamType = newStreamType;
        }

        public Task<IMediaSource> Start(CancellationToken token)
        {
            var self = this;
            return Task<IMediaSource>.Factory.StartNew(()=>
                {
                    try
                    {
                        if (!self._mediaSource.ChangeStreamType(self._newStreamType, token))
                        {
                            throw new BusinessLogicException("Stream not changed");
                        }
                    }
                    finally
                    {
                        // This runs in finally, so the reader registry is updated with the new
                        // type even when ChangeStreamType returns false or throws.
                        RetranslatorReaderFactory.UpdateStreamReaderInfo((IStreamObserver)_controller, _newStreamType);
                    }

                    token.ThrowIfCancellationRequested();

                    // Raised on the worker thread before the task completes; ChangeStreamContext
                    // subscribes before calling Start so this call is not missed.
                    if (OnExecuted != null)
                    {
                        OnExecuted(this, EventArgs.Empty);
                    }

                    return _mediaSource;
                }, token);
        }


        public event EventHandler OnExecuted;

        public void Dispose()
        {
            
        }
    }
}
