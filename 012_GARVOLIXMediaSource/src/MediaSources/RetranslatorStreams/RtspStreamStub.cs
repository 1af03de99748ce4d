/*
 * Asks a Retranslator server over task calls to broadcast one channel and hands back the RTSP link
 * it returns, while reporting stream status to an observer. The field _threadId ties the calls
 * together: GetRtspLinkForStream sets a fresh id when it starts a broadcast and clears it on
 * failure. StopRetranslatorTask clears the id and stops that broadcast on a background task.
 * ChangeStreamType reuses the current id to switch the stream type. Guid.Empty means no broadcast
 * is running, and the speed methods do nothing.
 */
namespace GARVOLIX.MediaSource.MediaSources.RetranslatorStreams
{
    #region

    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    using GARVOLIX.Utils;

    #endregion

    /// <summary>
    ///     Stream stub through RTSP - in fact calls API of Retranslator
    /// </summary>
    internal class RtspStreamStub : IRetranslatorStream
    {
        #region Fields

        /// <summary>
        /// Channel id sent in every start and change request and passed to the observer with each
        /// status.
        /// </summary>
        private readonly Guid _channel;

        // ReSharper disable RedundantDefaultFieldInitializer
        private Guid _threadId = Guid.Empty;

        // ReSharper restore RedundantDefaultFieldInitializer
        private GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes _type;

        /// <summary>
        /// Receives every status update, always through the UI dispatcher in SetStatus.
        /// </summary>
        private readonly GARVOLIX.Client.Retranslator.Readers.Online.Observers.IStreamObserver _observer;

        /// <summary>
        /// Server id passed to each start, change and stop task.
        /// </summary>
        private readonly string _serverId;

        #endregion

        #region Constructors and Destructors

        public RtspStreamStub(Guid channel, GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes type, string serverId, GARVOLIX.Client.Retranslator.Readers.Online.Observers.IStreamObserver observer)
        {
            this._channel = channel;
            this._type = type;
            this._serverId = serverId;
            this._observer = observer;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Always reports the Rtsp vendor id. The setter throws InvalidOperationException, so the
        /// value cannot be changed.
        /// </summary>
        public int DeviceVendorType
        {
            get
            {
                return GARVOLIX.MarshalObjects.Marshal.MarshalVendor.Rtsp.Id;
            }
            
            set
            {
                throw new InvalidOperationException(); 
            }
        }

        #endregion

        #region Public Methods and Operators

        public void IncreaseSpeed()
        {
            // just stub method
        }

        public void DecreaseSpeed()
        {
            // just stub method
        }

		public event EventHandler<Args.FrameDataEventArgs> NewFrameData;

        public event EventHandler OnStopTranslator;

        /// <summary>
        /// Makes a call to Retranslator Server to begin stream receiving and builds rtsp link for it in return
        /// </summary>
        /// <returns>Rtsp link to specified channel</returns>
        public string GetRtspLinkForStream()
        {
            Utils.Logger.Logger.Debug(Resource.RtspStreamStub_ChannelTranslationRequest, this._channel);

            // A running broadcast is stopped, blocking until the server call returns, before a new
            // one is requested. The task cannot be null here because the id is non-empty.
            if (this._threadId != Guid.Empty)
            {
                Utils.Logger.Logger.Debug(Resource.RtspStreamStub_BroadcastAlreadyStarted);

                this.StopRetranslatorTask().Wait();

                Utils.Logger.Logger.Debug(Resource.RtspStreamStub_BroadcastingStopped);
            }

            // A new id is made for each start and sent to the server. Later stop and change calls
            // identify this broadcast by it.
            this._threadId = Guid.NewGuid();

            var info = new GARVOLIX.MarshalObjects.Marshal.Retranslator.MarshalStartOnlineInfo(this._channel, (uint)this._type);

            var result = GARVOLIX.MarshalObjects.Tasks.Retranslator.StartOnlineRetranslatorServerTask.RunSync(this._serverId, info, GARVOLIX.TaskClient.Core.ClientParameters.IP, this._threadId);

            // Success needs both a non-null result and a non-null link.
            if (result != null && result.RtspLink != null)
            {
                Utils.Logger.Logger.Debug(Resource.RtspStreamStub_ChannelTranslationAvailableBy, result.RtspLink);

                return result.RtspLink;
            }

            // Cleared on any failure, so a later StopRetranslatorTask returns null without calling
            // the server.
            this._threadId = Guid.Empty;

            // A result without a link means the server refused, and its error message is appended
            // to the thrown message.
            if (result != null)
            {
                Utils.Logger.Logger.Debug(Resource.RtspStreamStub_ErrorRequestingTranslation, result.ErrorMessage);

                throw new Exception(Resource.RtspStreamStub_CanNotCreateSource + result.ErrorMessage);
            }

            Utils.Logger.Logger.Debug(Resource.RtspStreamStub_BroadcastRequestReturnedNull);

            throw new Exception(Resource.RtspStreamStub_TranslationRequestReturnedNull);
        }
        
        /// <summary>
        ///     Stops the broadcast of the channel on the Retranslator server
        /// </summary>
        public Task StopRetranslatorTask()
        {
            // Returns null, not a completed task, when nothing runs, so a caller that waits on the
            // result must check for null.
            if (this._threadId == Guid.Empty)
            {
                return null;
            }

            // The id is copied and the field cleared before the task starts. The delegate stops
            // the copied id, and a new start can set a fresh id without it being cleared.
            var tmpId = this._threadId;
            this._threadId = Guid.Empty;

            return Task.Factory.StartNew(
                delegate
                {
                    return GARVOLIX.MarshalObjects.Tasks.Retranslator.StopRetranslatorServerTask.RunSync(this._serverId, GARVOLIX.TaskClient.Core.ClientParameters.IP, tmpId);
                });
        }

        /// <summary>
        /// When type is null the current _type is reported.
        /// </summary>
        public void SetStatus(GARVOLIX.TaskClient.Perimeters.StreamStatus status, GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes? type = null)
        {
            // to force SetStatus will be executed in UIThread. In other case DataGrid will not repaint.
		    Utils.DispatcherHelper.CheckBeginInvokeOnUI(
			    () => this._observer.SendStatus(this._channel, type ?? this._type, status), false);
        }

        public bool ChangeStreamType(GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes streamType, CancellationToken token, out string newRtspLink)
        {
            // Stays null on every failure path.
            newRtspLink = null;
            // Reports TryConnecting against the old type, before the type field changes.
            this.SetStatus(GARVOLIX.TaskClient.Perimeters.StreamStatus.TryConnecting, this._type);

            // Built before _type is overwritten, so the server task gets both the old and the new
            // stream type.
            var oldInfo = new GARVOLIX.MarshalObjects.Marshal.Retranslator.MarshalStartOnlineInfo(this._channel, (uint)this._type);

            // The type is changed even if the switch fails, so a failed call leaves the stub
            // reporting the new type while the status stays TryConnecting.
            this._type = streamType;

            var info = new GARVOLIX.MarshalObjects.Marshal.Retranslator.MarshalStartOnlineInfo(this._channel, (uint)this._type);

            // Sends the existing _threadId rather than a new one, so this switches the running
            // broadcast.
            var result = GARVOLIX.MarshalObjects.Tasks.Retranslator.StartOnlineChangeStreamRetranslatorServerTask.RunSync(this._serverId, oldInfo, info, GARVOLIX.TaskClient.Core.ClientParameters.IP, this._threadId);

            // A null result, an unsuccessful result or an empty link all return false without
            // throwing.
            if (result == null || !result.IsSuccessful || string.IsNullOrEmpty(result.RtspLink))
            {
                return false;
            }

            newRtspLink = result.RtspLink;

            this.SetStatus(GARVOLIX.TaskClient.Perimeters.StreamStatus.Active, this._type);

            return true;
        }

        public int IsHardwareRender()
        {
            return GARVOLIX.TaskClient.Core.ClientParameters.IsHardwareRender;
        }

        public ProtocolType GetRtspConnectionProtocol()
        {
            // The configured integer is cast to ProtocolType with no range check.
            return (ProtocolType)GARVOLIX.TaskClient.Core.ClientParameters.RtspConnectionProtocol;
        }
        #endregion
    }
}
