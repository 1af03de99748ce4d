/*
 * Abstract base for a channel's video stream that runs a state machine over six statuses and
 * starts or stops the data callback as NewFrameData subscribers come and go. Each status has one
 * nested state object, built once and kept in a dictionary. Public calls, device status events and
 * selected-connection status events are forwarded to the current state, which switches status
 * through ChangeStreamState. Several states drive one-shot timers that watch for keep-alive
 * signals or retry after a fault. Subclasses register the data callback, bind windows and supply
 * the encoding properties, and they must call OnNewFrameData and OnKeepAliveData as data arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper;
using NLog;

namespace GARVOLIX.SdkEntities.DeviceOriented {
    /// <summary>
    /// Subclasses must raise OnKeepAliveData when data comes in, because the attempting and active
    /// states judge the stream alive only through that event.
    /// </summary>
    public abstract class Stream : IStream {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected abstract SdkImplementor Imp { get; }

        /// <summary>
        /// Static, so it is shared by every Stream instance; it maps a window handle to the stream
        /// playing into it, which lets AddPlayHandle refuse a second stream on the same window.
        /// </summary>
        protected static Dictionary<IntPtr, Stream> HandlesDict = new Dictionary<IntPtr, Stream>();

        /// <summary>
        /// One instance per status lives for the whole life of the stream and is reused on every
        /// entry, so flags and timers carry over between activations and OnStateActivated must
        /// reset them. The base handlers do nothing, so a request that a status does not override
        /// is silently dropped.
        /// </summary>
        private abstract class StreamState {
            private readonly Stream _parentStream;

            internal abstract StreamStatuses StreamStatus { get; }

            protected abstract void OnStateActivated();

            protected StreamState(Stream parentStream) {
                _parentStream = parentStream;
            }

            protected Stream ParentStream { get { return _parentStream; } }

            /// <summary>
            /// Timer and event callbacks check this so that a callback arriving after the stream
            /// has left the state does not act on it.
            /// </summary>
            protected bool IsActive { get { return _parentStream.Status == StreamStatus; } }

            protected void ChangeState(StreamStatuses streamStatus, string message = null) {
                ParentStream.ChangeStreamState(streamStatus, message);
            }

            /// <summary>
            /// Called by ChangeStreamState after the new state is current and after
            /// StreamStatusChanged has been raised.
            /// </summary>
            internal void Activate() {
                OnStateActivated();
            }

            internal virtual void StartGettingFrameData() {
            }

            internal virtual void StopGettingFrameData() {
            }

            internal virtual void AbortGettingFrameData() {
            }

            internal virtual void RestartGettingFrameData() {
            }

            internal virtual void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
            }

            internal virtual void SelectedConnectionOnStateChanged(DeviceStatuses connectionStatus) {
            }
        }

        /// <summary>
        /// Runs a watchdog cycle. After KeepAliveTimerInterval it subscribes to KeepAliveData and
        /// arms the data timeout. A keep-alive before the timeout stops both timers, unsubscribes
        /// and re-arms the idle timer. With the defaults of 1000 and 5000 ms, if data stops just
        /// after a check, the next subscription comes about 1 s later and the fault about 6 s
        /// later.
        /// </summary>
        private class ActiveStreamState : StreamState {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            private readonly Timer _keepAliveTimer;
            private readonly Timer _videoDataTimeoutTimer;

            public ActiveStreamState(Stream parentStream) : base(parentStream) {
                // Both timers start with infinite due time and period, so they stay idle until
                // Change; every Change(x, -1) arms a single shot.
                _keepAliveTimer = new Timer(KeepAliveTimerOnElapsed, null, -1, -1);
                _videoDataTimeoutTimer = new Timer(VideoDataTimeoutTimerOnElapsed, null, -1, -1);
            }

            private void StopKeepAliveTimer() {
                _keepAliveTimer.Change(-1, -1);
            }

            private void StopDataTimeoutTimer() {
                _videoDataTimeoutTimer.Change(-1, -1);
            }

            private void StartKeepAliveTimer() {
                _keepAliveTimer.Change(ParentStream.KeepAliveTimerInterval, -1);
            }

            private void StartDataTimeoutTimer() {
                _videoDataTimeoutTimer.Change(ParentStream.VideoTimeoutWhenActiveInterval, -1);
            }

            /// <summary>
            /// Only stops both timers; the Timer objects stay alive and can be re-armed on the next
            /// activation.
            /// </summary>
            private void DisposeTimers() {
                StopKeepAliveTimer();
                StopDataTimeoutTimer();
            }

            /// <summary>
            /// The handler is unsubscribed first, so a late keep-alive cannot re-arm the timers
            /// once the stream is being stopped. A RealPlayStop error is only logged, so the switch
            /// to VideoTimeoutFault still happens and that state's reconnect timer takes over.
            /// </summary>
            private void VideoDataTimeoutTimerOnElapsed(object state) {
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                DisposeTimers();
                try {
                    ParentStream.RealPlayStop();
                }
                catch (Exception exception) {
                    Logger.Error("Поток {0}. Канал {1}. Устройство {2}. Сообщение: {3}",
                        ParentStream.StreamType,
                        ParentStream.CoupledChannel.Name,
                        ParentStream.CoupledChannel.CoupledDevice.Name,
                        exception.Message);
                }
                ChangeState(StreamStatuses.VideoTimeoutFault, "таймаут ожидания видеоданных от потока");
            }

            /// <summary>
            /// This is the only place the handler is attached, so keep-alives during the idle
            /// interval are not observed. Only the first keep-alive after this point counts.
            /// </summary>
            private void KeepAliveTimerOnElapsed(object state) {
                ParentStream.KeepAliveData += ParentStreamOnKeepAliveData;
                StartDataTimeoutTimer();
            }

            /// <summary>
            /// Runs on whichever thread calls OnKeepAliveData. It detaches itself, so each cycle
            /// starts again from KeepAliveTimerOnElapsed.
            /// </summary>
            private void ParentStreamOnKeepAliveData(object sender, EventArgs eventArgs) {
                StopDataTimeoutTimer();
                StopKeepAliveTimer();
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                StartKeepAliveTimer();
            }

            /// <summary>
            /// On NotAvailable or Connecting, play is stopped (stop errors are ignored) and the
            /// stream moves to DisconnectedAlreadySubscribed. Subscribers stay attached, so play
            /// resumes once the device and the selected connection both report Connected.
            /// </summary>
            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive) {
                    if (deviceStatus == DeviceStatuses.NotAvailable ||
                        deviceStatus == DeviceStatuses.Connecting) {
                        ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                        DisposeTimers();
                        try {
                            ParentStream.RealPlayStop();
                        }
                        catch {
                            ;
                        }
                        ChangeState(StreamStatuses.DisconnectedAlreadySubscribed);
                    }
                }
            }

            internal override StreamStatuses StreamStatus { get { return StreamStatuses.Active; } }

            /// <summary>
            /// Entering Active arms the idle timer, not the timeout, because the attempting state
            /// has just seen a keep-alive.
            /// </summary>
            protected override void OnStateActivated() {
                StartKeepAliveTimer();
            }

            /// <summary>
            /// Used when the last subscriber leaves. The stream goes Inactive even if RealPlayStop
            /// throws, and the exception text travels in the status event. The outer catch covers
            /// failures outside the inner try: it logs them and moves the stream to
            /// VideoTimeoutFault.
            /// </summary>
            internal override void StopGettingFrameData() {
                try {
                    DisposeTimers();
                    try {
                        ParentStream.RealPlayStop();
                        ChangeState(StreamStatuses.Inactive);
                    }
                    catch (Exception exception) {
                        ChangeState(StreamStatuses.Inactive, exception.Message);
                    }
                }
                catch (Exception exception) {
                    Logger.Error("Поток {0}. Канал {1}. Устройство {2}. Сообщение: {3}",
                        ParentStream.StreamType,
                        ParentStream.CoupledChannel.Name,
                        ParentStream.CoupledChannel.CoupledDevice.Name,
                        exception.Message);
                    ChangeState(StreamStatuses.VideoTimeoutFault, exception.Message);
                }
            }

            /// <summary>
            /// Unlike the stop path, a RealPlayStop exception here reaches the caller of
            /// AbortGettingFrameData and the status stays Active. On success the stream goes to
            /// DisconnectedAlreadySubscribed, from which RestartGettingFrameData can resume it.
            /// </summary>
            internal override void AbortGettingFrameData() {
                DisposeTimers();
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                ParentStream.RealPlayStop();
                ChangeState(StreamStatuses.DisconnectedAlreadySubscribed);
            }
        }

        /// <summary>
        /// On entry it calls RealPlayStart and waits up to VideoTimeoutWhenAttemptingToGetVideo
        /// (8000 ms by default) for the first keep-alive, which promotes the stream to Active.
        /// </summary>
        private class AttemptingToGetVideoStreamState : StreamState {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            private readonly Timer _videoDataTimeoutTimer;

            public AttemptingToGetVideoStreamState(Stream parentStream) : base(parentStream) {
                _videoDataTimeoutTimer = new Timer(VideoDataTimeoutTimerOnElapsed, null, -1, -1);
            }

            private void StartTimer() {
                _videoDataTimeoutTimer.Change(ParentStream.VideoTimeoutWhenAttemptingToGetVideo, -1);
            }

            private void StopTimer() {
                _videoDataTimeoutTimer.Change(-1, -1);
            }

            internal override StreamStatuses StreamStatus { get { return StreamStatuses.AttemptingToGetVideo; } }

            protected override void OnStateActivated() {
                TryStartGettingFrameData();
            }

            /// <summary>
            /// The handler and the timer are set only after RealPlayStart succeeds. RealPlayStart
            /// throws when no connection can be obtained or the selected one is not online. Any
            /// failure stops play, ignoring stop errors, and moves to VideoTimeoutFault, whose
            /// timer retries.
            /// </summary>
            private void TryStartGettingFrameData() {
                try {
                    ParentStream.RealPlayStart();

                    ParentStream.KeepAliveData += ParentStreamOnKeepAliveData;
                    StartTimer();
                }
                catch (Exception exception) {
                    Logger.Error("TryStartGettingFrameData() Поток {0}. Канал {1}. Устройство {2}. Сообщение: {3}",
                        ParentStream.StreamType,
                        ParentStream.CoupledChannel.Name,
                        ParentStream.CoupledChannel.CoupledDevice.Name,
                        exception.Message);
                    try {
                        ParentStream.RealPlayStop();
                    }
                    catch {
                        ;
                    }
                    ChangeState(StreamStatuses.VideoTimeoutFault, exception.Message);
                }
            }

            internal override void AbortGettingFrameData() {
                StopTimer();
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                try {
                    ParentStream.RealPlayStop();
                }
                catch {
                    ;
                }
                ChangeState(StreamStatuses.DisconnectedAlreadySubscribed);
            }

            /// <summary>
            /// The first keep-alive ends the wait. Active then starts its own idle/timeout cycle.
            /// </summary>
            private void ParentStreamOnKeepAliveData(object sender, EventArgs eventArgs) {
                StopTimer();
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                ChangeState(StreamStatuses.Active);
            }

            /// <summary>
            /// Skipped when the state is no longer current, for example when a keep-alive won the
            /// race and the stream is already Active.
            /// </summary>
            private void VideoDataTimeoutTimerOnElapsed(object state) {
                if (!IsActive) {
                    return;
                }
                ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                try {
                    ParentStream.RealPlayStop();
                }
                catch {
                    ;
                }
                ChangeState(StreamStatuses.VideoTimeoutFault, "таймаут ожидания видеопотока от камеры");
            }

            /// <summary>
            /// Reuses Abort, so a device dropping during the attempt lands in
            /// DisconnectedAlreadySubscribed with subscribers still attached.
            /// </summary>
            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive) {
                    if (deviceStatus == DeviceStatuses.NotAvailable ||
                        deviceStatus == DeviceStatuses.Connecting) {
                        AbortGettingFrameData();
                    }
                }
            }

            /// <summary>
            /// Same outcome as Active's stop: Inactive whether or not RealPlayStop succeeds. Here
            /// the outer catch only logs, and the status is left as it is.
            /// </summary>
            internal override void StopGettingFrameData() {
                try {
                    StopTimer();
                    ParentStream.KeepAliveData -= ParentStreamOnKeepAliveData;
                    try {
                        ParentStream.RealPlayStop();
                        ChangeState(StreamStatuses.Inactive);
                    }
                    catch (Exception exception) {
                        ChangeState(StreamStatuses.Inactive, exception.Message);
                    }
                }
                catch (Exception exception) {
                    Logger.Error("StopGettingFrameData() Поток {0}. Канал {1}. Устройство {2}. Сообщение: {3}",
                        ParentStream.StreamType,
                        ParentStream.CoupledChannel.Name,
                        ParentStream.CoupledChannel.CoupledDevice.Name,
                        exception.Message);
                }
            }
        }

        /// <summary>
        /// Entered from Inactive when the device drops while nobody is subscribed; it waits only
        /// for the device to report Connected and then returns to Inactive. Only Inactive acts on
        /// StartGettingFrameData, so a subscriber added while in this state does not start play.
        /// </summary>
        private class DisconnectedNonSubscribedStreamState : StreamState {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            /// <summary>
            /// Reset on every activation, so a Connected report from before entering does not
            /// count.
            /// </summary>
            private bool _deviceIsConnected;

            public DisconnectedNonSubscribedStreamState(Stream parentStream) : base(parentStream) {
            }

            internal override StreamStatuses StreamStatus { get { return StreamStatuses.DisconnectedNonSubscribed; } }

            protected override void OnStateActivated() {
                _deviceIsConnected = false;
            }

            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive && deviceStatus == DeviceStatuses.Connected) {
                    _deviceIsConnected = true;
                    CheckAndChangeState();
                }
            }

            private void CheckAndChangeState() {
                if (_deviceIsConnected) {
                    ChangeState(StreamStatuses.Inactive);
                }
            }
        }

        /// <summary>
        /// Resumes play only after both the device and the selected connection report Connected
        /// following entry. They come from separate events in any order: a device report alone only
        /// sets its flag, and the later connection Status change completes the pair and moves to
        /// AttemptingToGetVideo. A manual restart skips both checks.
        /// </summary>
        private class DisconnectedAlreadySubscribedStreamState : StreamState {
            private bool _deviceIsConnected;
            private bool _selectedStreamIsConnected;

            public DisconnectedAlreadySubscribedStreamState(Stream parentStream) : base(parentStream) {
            }

            internal override StreamStatuses StreamStatus {
                get { return StreamStatuses.DisconnectedAlreadySubscribed; }
            }

            /// <summary>
            /// Both flags are cleared on each entry, because this instance keeps its fields from
            /// earlier activations.
            /// </summary>
            protected override void OnStateActivated() {
                _deviceIsConnected = false;
                _selectedStreamIsConnected = false;
            }

            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive && deviceStatus == DeviceStatuses.Connected) {
                    _deviceIsConnected = true;
                    CheckAndResumeGettingFrameData();
                }
            }

            private void CheckAndResumeGettingFrameData() {
                if (_deviceIsConnected && _selectedStreamIsConnected) {
                    ChangeState(StreamStatuses.AttemptingToGetVideo);
                }
            }

            /// <summary>
            /// Fed by SelectedConnectionOnPropertyChanged, that is, only when the selected
            /// connection's Status property changes.
            /// </summary>
            internal override void SelectedConnectionOnStateChanged(DeviceStatuses connectionStatus) {
                if (IsActive && connectionStatus == DeviceStatuses.Connected) {
                    _selectedStreamIsConnected = true;
                    CheckAndResumeGettingFrameData();
                }
            }

            internal override void RestartGettingFrameData() {
                ChangeState(StreamStatuses.AttemptingToGetVideo);
            }
        }

        /// <summary>
        /// Retries every ReconnectTimeout (1000 ms by default). The device dropping moves the
        /// stream to DisconnectedAlreadySubscribed instead, and that state waits for connection
        /// events rather than polling.
        /// </summary>
        private class VideoTimeoutFaultStreamState : StreamState {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            private readonly Timer _reconnectAttemptTimeoutTimer;

            public VideoTimeoutFaultStreamState(Stream parentStream) : base(parentStream) {
                _reconnectAttemptTimeoutTimer = new Timer(ReconnectAttemptTimeoutTimerOnElapsed, null, -1, -1);
            }

            private void StartTimer() {
                _reconnectAttemptTimeoutTimer.Change(ParentStream.ReconnectTimeout, -1);
            }

            private void StopTimer() {
                _reconnectAttemptTimeoutTimer.Change(-1, -1);
            }

            /// <summary>
            /// Example: a fault at t=0 with the device Connected gives a new attempt at about
            /// t=1000 ms. If that attempt fails, the stream comes back here and waits another
            /// second. If the device is not Connected, the timer just re-arms.
            /// </summary>
            private void ReconnectAttemptTimeoutTimerOnElapsed(object state) {
                if (ParentStream.CoupledChannel.CoupledDevice.Status == DeviceStatuses.Connected) {
                    ChangeState(StreamStatuses.AttemptingToGetVideo);
                }
                else {
                    StartTimer();
                }
            }

            internal override StreamStatuses StreamStatus { get { return StreamStatuses.VideoTimeoutFault; } }

            protected override void OnStateActivated() {
                StartTimer();
            }

            internal override void RestartGettingFrameData() {
                StopTimer();
                // A manual restart checks the selected connection rather than the device; with no
                // connection selected the timer is re-armed.
                var connection = ParentStream.SelectedConnection;
                if (connection != null && connection.Status == DeviceStatuses.Connected) {
                    ChangeState(StreamStatuses.AttemptingToGetVideo);
                }
                else {
                    StartTimer();
                }
            }

            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive) {
                    if (deviceStatus == DeviceStatuses.NotAvailable ||
                        deviceStatus == DeviceStatuses.Connecting) {
                        // The timer is stopped before switching, so it cannot fire a retry in the
                        // disconnected state.
                        StopTimer();
                        ChangeState(StreamStatuses.DisconnectedAlreadySubscribed);
                    }
                }
            }

            /// <summary>
            /// Only the timer is stopped. On the paths from the attempting state and from Active's
            /// data timeout, RealPlayStop has already been called before entering this state.
            /// </summary>
            internal override void StopGettingFrameData() {
                StopTimer();
                ChangeState(StreamStatuses.Inactive);
            }
        }

        /// <summary>
        /// The starting status. StartGettingFrameData moves it to AttemptingToGetVideo, and a
        /// device drop moves it to DisconnectedNonSubscribed.
        /// </summary>
        private class InactiveStreamState : StreamState {
            public InactiveStreamState(Stream parentStream) : base(parentStream) {
            }

            internal override StreamStatuses StreamStatus { get { return StreamStatuses.Inactive; } }

            protected override void OnStateActivated() {
            }

            internal override void StartGettingFrameData() {
                base.StartGettingFrameData();
                ChangeState(StreamStatuses.AttemptingToGetVideo);
            }

            internal override void CoupledDeviceOnStateChanged(DeviceStatuses deviceStatus) {
                if (IsActive) {
                    if (deviceStatus == DeviceStatuses.NotAvailable ||
                        deviceStatus == DeviceStatuses.Connecting) {
                        ChangeState(StreamStatuses.DisconnectedNonSubscribed);
                    }
                }
            }
        }

        /// <summary>
        /// Filled once in the constructor with one state per status; ChangeStreamState ignores any
        /// status missing from it.
        /// </summary>
        private readonly Dictionary<StreamStatuses, StreamState> _streamStatesDict =
            new Dictionary<StreamStatuses, StreamState>();

        private readonly Channel _channel;

        private StreamState _streamState;
        private DeviceConnection _selectedConnection;
        private bool _recordInProgress;
        private string _newFileName;
        private string _message;

        /// <summary>
        /// Intervals are in milliseconds. These public fields are read every time a timer is armed,
        /// so a change takes effect from the next arming.
        /// </summary>
        public int VideoTimeoutWhenActiveInterval = 5000;
        public int VideoTimeoutWhenAttemptingToGetVideo = 8000;
        public int KeepAliveTimerInterval = 1000;
        public int ReconnectTimeout = 1000;

        /// <summary>
        /// Guards reads and writes of _eventHandler. Start and stop requests run after this lock is
        /// released.
        /// </summary>
        private readonly object _eventHandlerLockObject = new object();
        private readonly object _realPlayStopLockObject = new object();

        /// <summary>
        /// Backing delegate for NewFrameData; its add and remove accessors go through
        /// AddEventHandler and RemoveEventHandler.
        /// </summary>
        private event EventHandler<FrameDataEventArgs> _eventHandler;
        private event EventHandler _keepAliveData;

        /// <summary>
        /// States are built before subscribing to device status, so _streamState is already set
        /// when the first device event arrives.
        /// </summary>
        protected Stream(Channel channel, StreamTypes streamType) {
            _channel = channel;
            _streamType = streamType;
            InitStreamStates();
            _channel.CoupledDevice.DeviceStatusChanged += CoupledDeviceOnDeviceStatusChanged;
        }
        
        /// <summary>
        /// The stream starts as Inactive directly, without raising StreamStatusChanged or calling
        /// Activate.
        /// </summary>
        private void InitStreamStates() {
            _streamStatesDict.Add(StreamStatuses.Inactive, new InactiveStreamState(this));
            _streamStatesDict.Add(StreamStatuses.AttemptingToGetVideo, new AttemptingToGetVideoStreamState(this));
            _streamStatesDict.Add(StreamStatuses.Active, new ActiveStreamState(this));
            _streamStatesDict.Add(StreamStatuses.VideoTimeoutFault, new VideoTimeoutFaultStreamState(this));
            _streamStatesDict.Add(StreamStatuses.DisconnectedAlreadySubscribed, new DisconnectedAlreadySubscribedStreamState(this));
            _streamStatesDict.Add(StreamStatuses.DisconnectedNonSubscribed, new DisconnectedNonSubscribedStreamState(this));
            _streamState = _streamStatesDict[StreamStatuses.Inactive];
        }

        /// <summary>
        /// Заменить на другое состояние потока, при условии, что новое состояние отличается от текущего
        /// </summary>
        /// <param name="streamStatus">Новое состояние потока</param>
        /// <param name="message"></param>
        protected void ChangeStreamState(StreamStatuses streamStatus, string message = null) {
            // Asking for the current status does nothing, so OnStateActivated never re-runs; for
            // example, RestartGettingFrameData cannot re-enter AttemptingToGetVideo while already
            // in it.
            if (streamStatus == _streamState.StreamStatus || !_streamStatesDict.ContainsKey(streamStatus)) {
                return;
            }

            StreamStatuses fromStreamStatus = _streamState.StreamStatus;
            // The state is switched before the event and Activate, so handlers already see the new
            // Status. Activate may switch again, for example Inactive to Attempting to
            // VideoTimeoutFault when RealPlayStart fails, and the nested event is then raised
            // inside the outer one. Transitions come from caller threads, timer threads and device
            // events without a common lock.
            _streamState = _streamStatesDict[streamStatus];
            OnStreamStatusChanged(new StreamStatusChangedEventArgs(streamStatus, fromStreamStatus, message));
            _streamState.Activate();
        }

        /// <summary>
        /// Called when a handler joins a stream that already has subscribers, before the handler is
        /// added, so a subclass can deliver start-up data to the newcomer ahead of live frames. The
        /// base does nothing.
        /// </summary>
        protected virtual void InsertInitData(EventHandler<FrameDataEventArgs> handler)
        {

        }

        /// <summary>
        /// The first subscriber starts play; later ones get InsertInitData instead. A handler that
        /// is already attached is not added twice, although InsertInitData still runs for it.
        /// StartGettingFrameData runs after the lock is released.
        /// </summary>
        private void AddEventHandler(EventHandler<FrameDataEventArgs> handler) {
            bool needToStartGettingFrameData = false;
            lock (_eventHandlerLockObject) {
                var oldEventHandler = _eventHandler;
                //Важно: InsertInitData добавится к старому аттачу, поэтому нужно чтобы он был до вызова Attach
                if (oldEventHandler == null || oldEventHandler.GetInvocationList().Length == 0) {
                    needToStartGettingFrameData = true;
                }
                else {
                    InsertInitData(handler);
                }
                if (oldEventHandler == null || !oldEventHandler.GetInvocationList().Contains(handler)) {
                    _eventHandler = oldEventHandler + handler;
                }
            }
            if (needToStartGettingFrameData) {
                StartGettingFrameData();
            }

        }

        /// <summary>
        /// A handler that is not attached is ignored. Removing the last one leaves the delegate
        /// null and triggers StopGettingFrameData, outside the lock.
        /// </summary>
        private void RemoveEventHandler(EventHandler<FrameDataEventArgs> handler) {
            bool needToStopGettingFrameData = false;
            lock (_eventHandlerLockObject) {
                var oldEventHandler = _eventHandler;
                if (oldEventHandler == null || !oldEventHandler.GetInvocationList().Contains(handler)) {
                    return;
                }
                oldEventHandler -= handler;
                _eventHandler = oldEventHandler;
                if (oldEventHandler == null || oldEventHandler.GetInvocationList().Length == 0) {
                    needToStopGettingFrameData = true;
                }
            }
            if (needToStopGettingFrameData) {
                StopGettingFrameData();
            }
        }

        /// <summary>
        /// A snapshot is taken under the lock and invoked outside it, so handlers run on the
        /// caller's thread and may subscribe or unsubscribe meanwhile.
        /// </summary>
        private void RaiseEventHandler(object sender, FrameDataEventArgs e) {
            EventHandler<FrameDataEventArgs> eventHandler;
            lock (_eventHandlerLockObject) {
                eventHandler = _eventHandler;
            }
            if (eventHandler != null) {
                eventHandler(sender, e);
            }
        }

        /// <summary>
        /// Происходит когда на поток получены новые данные с устройства. Если ни один обработчик не добавлен, поток не активируется. Необходимо для проигрывания, записи на диск, передачи по сети.
        /// </summary>
        public event EventHandler<FrameDataEventArgs> NewFrameData {
            add { AddEventHandler(value); }
            remove { RemoveEventHandler(value); }
        }

        /// <summary>
        /// Subclasses call this from their data callback to hand frames to every subscriber.
        /// </summary>
        protected virtual void OnNewFrameData(FrameDataEventArgs e) {
            RaiseEventHandler(this, e);
        }

        public event EventHandler OnStopTranslator;

        /// <summary>
        /// Private and used only by the nested states to wait for keep-alives; its accessors take
        /// no lock.
        /// </summary>
        private event EventHandler KeepAliveData {
            add {
                _keepAliveData += value;
            }
            remove {
                _keepAliveData -= value;
            }
        }

        /// <summary>
        /// Subclasses call this as data arrives. It moves AttemptingToGetVideo to Active and feeds
        /// Active's watchdog.
        /// </summary>
        protected virtual void OnKeepAliveData() {
            if (_keepAliveData != null) {
                _keepAliveData(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null in the base; subclasses with stream header data override it.
        /// </summary>
        public virtual byte[] InitBytes { get { return null; } }

        public Channel CoupledChannel {
            get { return _channel; }
        }

        public StreamStatuses Status {
            get { return _streamState.StreamStatus; }
        }

        /// <summary>
        /// A connection that is no longer among the device's DeviceConnections is dropped on read,
        /// so the next RealPlayStart picks another one.
        /// </summary>
        internal DeviceConnection SelectedConnection {
            get {
                if (_selectedConnection != null) {
                    if (!CoupledChannel.CoupledDevice.DeviceConnections.Contains(_selectedConnection)) {
                        _selectedConnection = null;
                    }
                }
                return _selectedConnection;
            }
            set { _selectedConnection = value; }
        }

        public StreamTypes StreamType {
            get { return _streamType; }
        }
        private readonly StreamTypes _streamType;

        public abstract bool AudioIsEnabled { get; set; }

        public abstract int DeviceVendorType { get; }

        public abstract ImageSize ImageSize { get; set; }
        public abstract IEnumerable<ImageSize> SupportedImageSizes { get; }
        public abstract MarshalEncodeModes EncodeMode { get; set; }
        public abstract AudioEncodeModes AudioEncodeMode { get; set; }
        public abstract IEnumerable<MarshalEncodeModes> SupportedEncodeModes { get; }
        public abstract int BitRate { get; set; }
        public abstract byte FrameRate { get; set; }
        public abstract byte KeyFrameInterval { get; set; }
        public abstract BitRateTypes BitRateType { get; set; }


        /// <summary>
        /// Throws if the window is already used by any stream. Play is requested before the window
        /// is bound and registered.
        /// </summary>
        [Obsolete("В связи с отказом от воспроизведения по хэндлу, т.к. в WPF это сильно ограничивает функционал")]
        public void AddPlayHandle(IntPtr hWnd) {
            if (HandlesDict.ContainsKey(hWnd)) {
                throw new EntitiesException(String.Format("В данное окно с hWnd={0} уже ведется проигрывание", hWnd));
            }
            StartGettingFrameData();
            BindVideoToHwnd(hWnd); //не в RealPlayStart помещать, т.к. при переводе в статус активный не хотелось бы ждать отображения окна, если оно движется
            HandlesDict.Add(hWnd, this);
        }

        /// <summary>
        /// Play stops only when the subclass reports through CanUnsignGettingVideoData that no
        /// other consumer still needs the data.
        /// </summary>
        [Obsolete("В связи с отказом от воспроизведения по хэндлу, т.к. в WPF это сильно ограничивает функционал")]
        public void RemovePlayHandle(IntPtr hWnd) {
            if (!HandlesDict.ContainsKey(hWnd)) {
                throw new EntitiesException(String.Format("Окна с hWnd={0} в списке проигрывания не обнаружено", hWnd));
            }
            UnbindVideoFromHwnd(hWnd);
            HandlesDict.Remove(hWnd);
            if (CanUnsignGettingVideoData) {
                StopGettingFrameData();
            }
        }

        /// <summary>
        /// нужно для того, чтобы сдвигать окно плеера без затуханий (производится реаттач, и в результате чего таймер VideoDataTimeoutTimer обнуляется, т.к. он висит на евентах)
        /// поэтому, определенные состояния вне класса устанавливать нельзя
        /// </summary>
        private void StartGettingFrameData() {
            _streamState.StartGettingFrameData();
        }

        /// <summary>
        /// нужно для того, чтобы сдвигать окно плеера без затуханий (производится реаттач, и в результате чего таймер VideoDataTimeoutTimer обнуляется, т.к. он висит на евентах)
        /// поэтому, определенные состояния вне класса устанавливать нельзя
        /// </summary>
        private void StopGettingFrameData() {
            _streamState.StopGettingFrameData();
        }

        /// <summary>
        /// Public entry point; only Active and AttemptingToGetVideo act on it, and other statuses
        /// ignore it.
        /// </summary>
        public void AbortGettingFrameData() {
            _streamState.AbortGettingFrameData();
        }

        /// <summary>
        /// Only DisconnectedAlreadySubscribed and VideoTimeoutFault act on a restart.
        /// </summary>
        public void RestartGettingFrameData() {
            _streamState.RestartGettingFrameData();
        }

        #region StreamStatus

        public event EventHandler<StreamStatusChangedEventArgs> StreamStatusChanged;

        /// <summary>
        /// Raised synchronously inside ChangeStreamState, on the thread that caused the transition.
        /// </summary>
        protected virtual void OnStreamStatusChanged(StreamStatusChangedEventArgs streamStatusChangedEventArgs) {
            if (StreamStatusChanged != null) StreamStatusChanged(this, streamStatusChangedEventArgs);
        }

        /// <summary>
        /// Device events are passed to whichever state is current, and each state checks IsActive
        /// itself.
        /// </summary>
        private void CoupledDeviceOnDeviceStatusChanged(object sender, DeviceStatusChangedEventArgs deviceStatusChangedEventArgs) {
            _streamState.CoupledDeviceOnStateChanged(deviceStatusChangedEventArgs.DeviceStatus);
        }

        //Нужно для определения, какое состояние "подключения/отключения/вообще по-барабану" прислали, выставить регулируемые параметры потока 
        //(размер оверлея например)? и запустить RealPlayStart. После данного действия можно менять размер оверлея 
        private void RealPlayStart() {
            //П_селектед коннекшн есть всегда, при условии остановки потоков при отключении девайса до смены на дисконектенд. Но при каких то косяках такое значение может остаться (как сбой потоков)
            if (SelectedConnection == null) {
                // The lock is shared per channel, and GetFreeConnection excludes connections other
                // streams have selected. Choosing and assigning inside the lock stops two streams
                // of the same channel from taking the same connection at once.
                lock (CoupledChannel.FreeConnectionSelectorLocker) {
                    SelectedConnection = GetFreeConnection();
                }

                if (SelectedConnection != null) {
                    // Detaching first keeps the handler from being attached twice if the same
                    // connection is selected again.
                    SelectedConnection.PropertyChanged -= SelectedConnectionOnPropertyChanged;
                    SelectedConnection.PropertyChanged += SelectedConnectionOnPropertyChanged;
                }
            }
            // The exception is caught by AttemptingToGetVideoStreamState, which then moves the
            // stream to VideoTimeoutFault.
            if (SelectedConnection == null) {
                throw new EntitiesException("не удалось получить доступное подключение для потока");
            }
            if (SelectedConnection.IsOnline) {
                // The callback is registered once until RealPlayStop clears the flag, so a
                // repeated start does not register it twice.
                if (!_isStartedPlay) {
                    RegisterDataCallBack();
                    _isStartedPlay = true;
                }
            }
            else {
                throw new EntitiesException("нету подключения со статусом online");
            }
        }

        private bool _isStartedPlay;


        //сообщает об отключении (никто проигрывать/записывать видос не хочет), после которого поток переводится в другое состояние
        private void RealPlayStop() {
            // Stops can come from caller threads and timer threads; the lock makes
            // UnRegisterDataCallBack run once per registration.
            lock (_realPlayStopLockObject) {
                if (_isStartedPlay) {
                    UnRegisterDataCallBack();
                    _isStartedPlay = false;
                }
            }
        }

        protected abstract void BindVideoToHwnd(IntPtr hWnd);
        public abstract bool CanUnsignGettingVideoData { get; } //для таблицы потоков
        protected abstract void UnbindVideoFromHwnd(IntPtr hWnd);
        protected abstract void RegisterDataCallBack();
        protected abstract void UnRegisterDataCallBack();

        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        public abstract void RealPlayPause(bool pause);

        /// <summary>
        /// Only Status changes matter. If no connection is currently selected, for example after
        /// the getter dropped a stale one, the sending connection is adopted. Any exception from
        /// the state handler is swallowed.
        /// </summary>
        private void SelectedConnectionOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
            if (propertyChangedEventArgs.PropertyName != "Status") {
                return;
            }
            try {
                if (SelectedConnection == null) {
                    DeviceConnection connection = sender as DeviceConnection;
                    if (connection != null) {
                        SelectedConnection = connection;
                    }
                    else { 
                        return;
                    }
                }
                _streamState.SelectedConnectionOnStateChanged(SelectedConnection.Status);
            }
            catch (Exception) {
                ;
            }
        }

        #endregion

        #region Запись

        /// <summary>
        /// Starting while a recording is running first stops it, which also clears the cached file
        /// name. The base only tracks the flag, and overrides do the actual recording.
        /// </summary>
        public virtual void StartRecord() {
            if (_recordInProgress) {
                StopRecord();
            }
            _recordInProgress = true;
        }

        /// <summary>
        /// Cached until StopRecord, so one recording keeps one name. The first read creates
        /// RecordDirectory if needed and builds
        /// RecordDirectory\&lt;yyyy-MM-dd-HH-mm-ss&gt;_Str&lt;n&gt;.dav, where n is the numeric
        /// value of StreamType because of the D format.
        /// </summary>
        protected string NewFileName {
            get {
                if (_newFileName != null) {
                    return _newFileName;
                }
                if (!Directory.Exists(RecordDirectory)) {
                    Directory.CreateDirectory(RecordDirectory);
                }
                return _newFileName = String.Format(@"{0}\{1}_Str{2:D}.dav",
                    RecordDirectory,
                    DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"),
                    StreamType);
            }
        }

        /// <summary>
        /// Built as RecordsDirectory\DeviceId\ChannelNumber; for example, device 7 and channel 2
        /// give a folder named 7\2 under the records directory.
        /// </summary>
        protected string RecordDirectory { get {
            return String.Format(@"{0}\{1}\{2}",
                Singleton<ArchiveSettingsOld>.Instance.RecordsDirectory,
                CoupledChannel.CoupledDevice.DeviceId,
                CoupledChannel.ChannelNumber);
        }}

        public virtual void StopRecord()
        {
            // Clearing _newFileName makes the next NewFileName read build a fresh timestamped
            // name.
            _recordInProgress = false;
            _newFileName = null;
        }

        #endregion

        #region toString, Equals, Hash

        public override string ToString() {
            return String.Format("StreamType={0}", StreamType);
        }

        #endregion

        #region Private functions


        /// <summary>
        /// Example: the device has connections A and B, and another stream on this channel uses A,
        /// so B is returned. If every connection is taken, StartLogin(false) is asked for another
        /// one. An empty Streams list returns null, and RealPlayStart then throws.
        /// </summary>
        private DeviceConnection GetFreeConnection() {
            IList<Stream> streams = CoupledChannel.Streams.OfType<Stream>().ToList();
            if (!streams.Any()) {
                return null;
            }
            // Streams without a selection add null to this list, which Except leaves without
            // effect on the device's connections.
            var devicesInUse = streams.Where(stream => !ReferenceEquals(stream, this)).Select(stream => stream.SelectedConnection).Distinct();
            IList<DeviceConnection> freeConnections =
                CoupledChannel.CoupledDevice.DeviceConnections.Except(devicesInUse).ToList();
            if (freeConnections.Any()) {
                return freeConnections.First();
            }
            return CoupledChannel.CoupledDevice.StartLogin(false);
        }

        #endregion

        /// <summary>
        /// Subclasses look up recorded files between the two times and return one player per file.
        /// </summary>
        public abstract List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd);

        /// <summary>
        /// A live stream comes at the pace the device sends it, so its speed cannot be changed;
        /// a stream that can (a played-back one) overrides these.
        /// </summary>
        public virtual void IncreaseSpeed() {
            throw new NotSupportedException("Скорость живого потока изменить нельзя");
        }

        public virtual void DecreaseSpeed() {
            throw new NotSupportedException("Скорость живого потока изменить нельзя");
        }
    }
}
