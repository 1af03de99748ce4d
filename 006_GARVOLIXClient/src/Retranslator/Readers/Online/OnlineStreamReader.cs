using System;
using System.Threading;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Client.Retranslator.Readers.Online
{
    /// <summary>
    /// Reads a channel's live stream relayed by the server, tells its observer how the stream
    /// stands and, while not stopped, reconnects after the stream breaks.
    /// </summary>
    internal sealed class OnlineStreamReader : BaseStreamReader
    {
        /// <summary>
        /// Pause before reconnecting a broken stream.
        /// </summary>
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(5);

        private readonly Guid _channel;
        private readonly IStreamObserver _observer;
        private volatile MarshalStreamTypes _streamType;

        public OnlineStreamReader(Guid channel, MarshalStreamTypes streamType, string serverId, IStreamObserver observer)
            : base(serverId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(observer, "observer");

            _channel = channel;
            _streamType = streamType;
            _observer = observer;
        }

        public Guid Channel
        {
            get { return _channel; }
        }

        public MarshalStreamTypes StreamType
        {
            get { return _streamType; }
        }

        public IStreamObserver Observer
        {
            get { return _observer; }
        }

        #region Overrides of BaseStreamReader

        protected override StartRetranslatorResult RunTask()
        {
            var result = StartOnlineRetranslatorServerTask.RunSync(_serverId, new MarshalStartOnlineInfo(_channel, (uint)_streamType), ClientParameters.IP, _threadId);
            SendStatus(result != null && result.IsSuccessful ? StreamStatus.Active : StreamStatus.TryConnecting);
            return result;
        }

        /// <summary>
        /// Asks the server to switch this reader's relay to the other stream of the channel; the
        /// reader keeps its old type when the server refuses.
        /// </summary>
        public override bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            var oldInfo = new MarshalStartOnlineInfo(_channel, (uint)_streamType);
            var newInfo = new MarshalStartOnlineInfo(_channel, (uint)streamType);
            var result = StartOnlineChangeStreamRetranslatorServerTask.RunSync(_serverId, oldInfo, newInfo, ClientParameters.IP, _threadId);
            if (result == null || !result.IsSuccessful)
            {
                return false;
            }

            _streamType = streamType;
            return true;
        }

        /// <summary>
        /// A broken stream is started again after a pause, unless the reader was stopped meanwhile.
        /// </summary>
        protected override void RestartIfServerError(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            SendStatus(StreamStatus.TryConnecting);
            System.Threading.Tasks.Task.Delay(ReconnectDelay, cancellationToken)
                  .ContinueWith(t => StartInternal(cancellationToken), cancellationToken,
                                System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion,
                                System.Threading.Tasks.TaskScheduler.Default);
        }

        protected override void DisposeInternal()
        {
            RetranslatorReaderFactory.Remove(this);
        }

        #endregion

        /// <summary>
        /// The observer is told on the UI thread, so the views bound to it repaint.
        /// </summary>
        private void SendStatus(StreamStatus status)
        {
            var type = _streamType;
            Utils.DispatcherHelper.CheckBeginInvokeOnUI(() => _observer.SendStatus(_channel, type, status), false);
        }
    }
}
