using System;
using System.Threading;
using GARVOLIX.Client.Retranslator.Interfaces;

namespace GARVOLIX.Client.Retranslator.Clients
{
    /// <summary>
    /// Client end of a stream the server relays: connects, then reads until the server ends the
    /// stream or the reader is stopped, raising OnReadBuffer for each piece read.
    /// </summary>
    internal abstract class BaseClientStreamer
    {
        protected readonly CancellationToken _cancellationToken;

        private volatile bool _isStopped;

        public event EventHandler<StreamerBufferEventArgs> OnReadBuffer;

        protected BaseClientStreamer(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Connects and reads on the calling thread until the stream ends (returns) or the token is
        /// cancelled (throws OperationCanceledException).
        /// </summary>
        public void StartWait()
        {
            _cancellationToken.ThrowIfCancellationRequested();
            StartInternal();
            // A blocked read only ends when the socket closes, so cancelling closes it.
            using (_cancellationToken.Register(StopInternal))
            {
                try
                {
                    while (!_cancellationToken.IsCancellationRequested)
                    {
                        var buffer = ReadBuffer();
                        if (buffer == null)
                        {
                            break;
                        }
                        if (buffer.Length > 0)
                        {
                            RaiseOnReadBuffer(buffer);
                        }
                    }
                }
                catch (Exception) when (_cancellationToken.IsCancellationRequested || _isStopped)
                {
                    // The socket was closed under the read by Stop or by the cancellation.
                }
            }
            _cancellationToken.ThrowIfCancellationRequested();
        }

        public void Stop()
        {
            _isStopped = true;
            StopInternal();
        }

        protected abstract void StartInternal();

        /// <summary>
        /// The next piece of the stream: null when the stream has ended, empty when there is
        /// nothing to hand on this time.
        /// </summary>
        protected abstract byte[] ReadBuffer();

        protected abstract void StopInternal();

        private void RaiseOnReadBuffer(byte[] buffer)
        {
            var handler = OnReadBuffer;
            if (handler != null)
            {
                handler(this, new StreamerBufferEventArgs(buffer));
            }
        }
    }
}
