/*
 * Plays a device video stream, or a path given as a string, through a native player taken from
 * NativePlayerManagerSingleton, with the behaviour at each moment chosen by nested state objects.
 * Public IMediaSource calls are serialized by one lock and forwarded to CurrentState. State
 * changes go through the CurrentState setter under a second lock, which switches off the old state
 * and calls Accept on the new one; Accept is where native players are created, started, paused or
 * released. Frame data from the device stream is copied into the native player while the opening,
 * paused or playing state is current. Timers poll stream info, advance the position and release
 * the decoder when frames stop. The usual order of calls is Open with a window handle, then Play,
 * then Close or Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;
using MediaSourcePlayer.MediaSource;
using GARVOLIX.BPlayer.Interfaces;
using GARVOLIX.ClientTransport;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.IO;
using GARVOLIX.NativePlayerWrap;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.SdkEntities.DeviceOriented;
using StreamInfo = MediaSourcePlayer.MediaSource.StreamInfo;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.MediaSource.MediaSources.StreamSource
{
    /// <summary>
    /// The states reach this object's private fields through their context reference. There is one
    /// instance of each state per source, reused on every transition, so per-state fields such as
    /// timers and flags keep their values between visits.
    /// </summary>
    internal class StreamMediaSource : MediaSourceBase
    {
        /// <summary>
        /// Serializes the public IMediaSource calls such as Open, Play, Stop and Close. It is
        /// separate from _lockObj, so a call can hold it while transitions take _lockObj.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Guards _currentState and the transition sequence in the CurrentState setter, and is also
        /// held while device stream status events are dispatched. Monitor locks are reentrant, so a
        /// state's Accept can start another transition on the same thread.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// Passed to the native player's Open. The device-stream constructor leaves this default
        /// and only the string constructor replaces it.
        /// </summary>
        private readonly string _rtspPath = "-";
        private readonly ClosedState _closedState;
        private readonly OpeningState _openingState;
        private readonly PlayingState _playingState;
        private readonly PlayingStateFake _playingStateFake;
        private readonly PausedState _pausedState;
        private readonly DeviceStreamErrorState _streamErrorState;
        private readonly ProcErrorState _procErrorState;
        private IHwndPlayer _player;
        /// <summary>
        /// Passed to the native player's Open. It is compared with 0 by the frame handler, which
        /// then restarts the idle timer, and with 1 by PlayingState, which then tracks position. It
        /// is volatile because timer and stream threads read it.
        /// </summary>
        private volatile uint _openMode;
        /// <summary>
        /// Cast to MarshalVendor to pick a player from the manager and to ushort for Open; the
        /// string constructor sets a fixed value.
        /// </summary>
        private readonly int _deviceVendorType;
        private StateBase _currentState;
        /// <summary>
        /// Backing field for PreviewState, the state that was current before the last transition.
        /// </summary>
        private StateBase _previewState;
        /// <summary>
        /// Stored by Open before the state acts, because OpeningState.Accept creates the native
        /// player on this handle.
        /// </summary>
        private IntPtr _windowHandle;
        /// <summary>
        /// Idle timer of 10 s. With AutoReset false it fires once per Start, and the frame handler
        /// restarts it on every frame in open mode 0, so it fires only after a 10 s gap in frames.
        /// </summary>
        private readonly System.Timers.Timer _timerCloseDecoder = new System.Timers.Timer(10 * 1000);
        private bool _isOriginalAspectRatio;

        private IStream _deviceStream;

        /// <summary>
        /// True while _deviceStream_NewFrameData is subscribed to NewFrameData; it keeps the
        /// handler from being attached twice.
        /// </summary>
        private bool _inputDataStarted;

        /// <summary>
        /// Set by Play and cleared by Stop, Close and Dispose. It is read on timer and stream
        /// threads to decide whether the decoder may be released or recreated, hence volatile.
        /// </summary>
        private volatile bool _isStarted;
        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="openMode">Режим открытия</param>
        /// <param name="deviceStream">Канал для открытия</param>
        public StreamMediaSource(IStream deviceStream, uint openMode)
        {
            DeviceStream = deviceStream;

            // Throws before any state is built or any event is hooked, so a failed construction
            // leaves no subscriptions on the stream.
            if (DeviceStream == null)
            {
                throw new ArgumentNullException("deviceStream");
            }

            _deviceVendorType = DeviceStream.DeviceVendorType;

            _openMode = openMode;

            _closedState = new ClosedState(this);
            _openingState = new OpeningState(this);
            _playingState = new PlayingState(this);
            _pausedState = new PausedState(this);
            _streamErrorState = new DeviceStreamErrorState(this);
            _procErrorState = new ProcErrorState(this);
            _playingStateFake = new PlayingStateFake(this);

            // Each assignment runs the setter. ClosedState.Accept unhooks frame data and, since
            // there is no previous state yet, does not touch the player. The assignment below then
            // either repeats the closed state or starts the fake playing state.
            CurrentState = _closedState;

            // A retranslator fake stream never gets a native player; PlayingStateFake starts at
            // once and only advances Position on a 1 s timer.
            if (deviceStream is GARVOLIX.MediaSource.MediaSources.RetranslatorStreams.RetranslatorFakeStream)
            {
                CurrentState = _playingStateFake;
            }
            else
            {
                CurrentState = _closedState;
            }

            // Reads frame size and rate on a pool thread so the constructor does not wait on the
            // stream. On any exception StreamInfo falls back to a 1x1 frame and 0 fps. The values
            // can arrive after the constructor has returned.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    StreamInfo.FrameSize = new FrameSize((uint)DeviceStream.ImageSize.Width, (uint)DeviceStream.ImageSize.Height);
                    StreamInfo.Fps = (int)DeviceStream.FrameRate;
                }
                catch (Exception)
                {
                    StreamInfo.FrameSize = new FrameSize(1, 1);
                    StreamInfo.Fps = 0;
                }
            });          

            // The elapsed handler releases the native player, and the next frame then recreates it
            // through _deviceStream_NewFrameData.
            _timerCloseDecoder.Elapsed += TimerRestartDecoderElapsed;

            _timerCloseDecoder.AutoReset = false;

            DeviceStream.StreamStatusChanged += _deviceStream_StreamStatusChanged;

            DeviceStream.OnStopTranslator += DeviceStream_OnStopTranslator;

            // Replays the current status through the state once, with old and new status equal, so
            // the initial state sees it the same way as later StreamStatusChanged events.
            OnStreamStatusChanged(new StreamStatusChangedEventArgs(DeviceStream.Status, DeviceStream.Status, null));
        }

        /// <summary>
        /// Forwards the device stream's OnStopTranslator to this source's own event through
        /// RaiseOnStopTranslator.
        /// </summary>
        void DeviceStream_OnStopTranslator(object sender, EventArgs e)
        {
            RaiseOnStopTranslator();
        }

        /// <summary>
        /// Builds a source with no device stream: no frame, status, translator or idle-timer events
        /// are hooked, open mode is 0 and the vendor type is fixed, so playback rests only on the
        /// native player opening rtspPath.
        /// </summary>
        public StreamMediaSource(string rtspPath)
        {
            // Null, empty and whitespace-only paths are rejected with ArgumentException.
            if (String.IsNullOrWhiteSpace(rtspPath))
            {
                throw new System.ArgumentException("rtspPath");
            }
            _rtspPath = rtspPath;
            _openMode = 0;
            _deviceVendorType = 1000;
            _closedState = new ClosedState(this);
            _openingState = new OpeningState(this);
            _playingState = new PlayingState(this);
            _pausedState = new PausedState(this);
            _streamErrorState = new DeviceStreamErrorState(this);
            _procErrorState = new ProcErrorState(this);
            CurrentState = _closedState;
        }
        private StateBase PreviewState
        {
            get { return _previewState; }
            set { _previewState = value; }
        }
        /// <summary>
        /// Reading takes _lockObj, so every delegated property waits for any transition in progress
        /// to finish.
        /// </summary>
        private StateBase CurrentState
        {
            get
            {
                lock (_lockObj)
                    return _currentState;
            }
            set
            {
                // Order matters here. The previous state is saved, then the field and Status are
                // updated. The old state's SwitchOff stops its timers before the new state's
                // Accept runs, so two state timers never run together. Assigning null is ignored.
                lock (_lockObj)
                {
                    if (value == null)
                        return;
                    // ClosedState.Accept reads PreviewState to tell the very first assignment,
                    // from nothing, apart from a real close.
                    PreviewState = CurrentState;
                    _currentState = value;
                    Status = value.Status;
                    if (PreviewState != null)
                        PreviewState.SwitchOff();
                    // If Accept throws, for example when OpeningState cannot create the native
                    // player, the field is pointed at the process-error state without running its
                    // Accept. StateChanged is still raised.
                    try
                    {
                        _currentState.Accept();
                    }
                    catch (Exception)
                    {
                        _currentState = _procErrorState;
                    }
                    // Raised inside the lock, so handlers run while _lockObj is held.
                    RaiseStateChanged();
                }
            }
        }

        private void GoToClosingState()
        {
            CurrentState = _closedState;
            // The countdown is stopped after the state change so a pending 10 s timeout cannot
            // fire later.
            _timerCloseDecoder.Stop();
        }
        private void GoToPauseState()
        {
            CurrentState = _pausedState;
            // The idle timer is stopped here; in open mode 0 it starts again with the next frame.
            _timerCloseDecoder.Stop();
        }
        private void GoToPlayingState()
        {
            // Picks the fake state for a retranslator fake stream, so callers never need to know
            // which playing state applies.
            if (_deviceStream is GARVOLIX.MediaSource.MediaSources.RetranslatorStreams.RetranslatorFakeStream)
            {
                CurrentState = _playingStateFake;
            }
            else
            {
                CurrentState = _playingState;
            }
        }
        private void GoToPlayingStateFake()
        {
            CurrentState = _playingStateFake;
        }
        private void GoToOpeningState()
        {
            CurrentState = _openingState;
        }
        private void GoToStreamErrorState()
        {
            CurrentState = _streamErrorState;
        }
        /// <summary>
        /// Releases the native player through CloseNativePlayer; CurrentState is left as it is.
        /// </summary>
        private void GoToProcErrorState(Exception exp)
        {
            CloseNativePlayer();
        }
        private void TimerRestartDecoderElapsed(object sender, ElapsedEventArgs e)
        {
            // Fires once after 10 s without frames. It does nothing unless playback was started
            // and not stopped since.
            if (!_isStarted)
                return;
            CloseNativePlayer();
        }
        /// <summary>
        /// Runs on the device stream's thread for every frame. In open mode 0 the idle timer is
        /// restarted, so frames every 40 ms keep it from ever reaching 10 s. If playback is started
        /// but the player was released, by the idle timer or by an error path, the frame first
        /// reopens it by entering Opening and calling Play. The state that is then current handles
        /// the frame.
        /// </summary>
        private void _deviceStream_NewFrameData(object sender, FrameDataEventArgs e)
        {
            if (_openMode == 0)
            {
                _timerCloseDecoder.Stop();
                _timerCloseDecoder.Start();
            }

            if (_isStarted && _player == null)
            {
                GoToOpeningState();
                Play();
            }
            // Closed, error and fake states ignore frames; the opening, paused and playing states
            // pass them to the player.
            CurrentState.ProcessRecievedDataFromDeviceStream(e);
        }
        private void _deviceStream_StreamStatusChanged(object sender, StreamStatusChangedEventArgs e)
        {
            // Status events are dispatched under _lockObj so they cannot interleave with a
            // transition.
            lock (_lockObj)
            {
                OnStreamStatusChanged(e);
            }
        }
        private void OnStreamStatusChanged(StreamStatusChangedEventArgs e)
        {
            // StateBase accepts every listed status without action and throws
            // NotImplementedException for any other value.
            if (CurrentState != null)
                CurrentState.ProcessStreamStateChangedEvent(e.StreamStatus);
        }
        protected IStream DeviceStream
        {
            get
            {
                return _deviceStream;
            }
            set { _deviceStream = value; }
        }

        #region Player State Incapsulation
        /// <summary>
        /// Returns zero in every state; StateBase.NaturalDuration is not used by this override.
        /// </summary>
        public override TimeSpan NaturalDuration
        {
            get { return TimeSpan.Zero; }
        }
        /// <summary>
        /// This and the properties below forward to the current state, whose StateBase defaults
        /// read the shared StreamInfo and the context fields.
        /// </summary>
        public override TimeSpan Position
        {
            get { return CurrentState.Position; }
        }
        public override int Fps
        {
            get
            {
                return CurrentState.Fps;
            }
        }

        /// <summary>
        /// StateBase's default and both overrides are empty, so this call has no effect in any
        /// state.
        /// </summary>
        public override void SetPosition(uint position)
        {
            CurrentState.SetPosition(position);
        }
        public override FrameSize OriginalFrameSize
        {
            get
            {
                return CurrentState.OriginalFrameSize;
            }
        }
        public override uint Bitrate
        {
            get
            {
                return CurrentState.Bitrate;
            }
        }
        public override BitrateType BitrateType
        {
            get
            {
                return CurrentState.BitrateType;
            }
        }
        public override CodecType CodecType
        {
            get { return CurrentState.CodecType; }
        }
        public override ContainerType ContainerType
        {
            get { return CurrentState.ContainerType; }
        }
        public override bool HasVideo
        {
            get { return CurrentState.HasVideo; }
        }
        public override bool HasAudio
        {
            get { return CurrentState.HasAudio; }
        }
        /// <summary>
        /// The value is only stored in the shared field; no state passes it on to the player.
        /// </summary>
        public override double SpeedRatio
        {
            get
            {
                return CurrentState.SpeedRatio;
            }
            set { CurrentState.SpeedRatio = value; }
        }
        /// <summary>
        /// Setting goes through StateBase's clamp and only sticks while a native player exists.
        /// </summary>
        public override double Volume
        {
            get { return CurrentState.Volume; }
            set { CurrentState.Volume = value; }
        }
        public override bool IsSoundEnabled
        {
            get { return CurrentState.IsSoundEnabled; }
            set { CurrentState.IsSoundEnabled = value; }
        }

        /// <summary>
        /// Read-only from outside. It is compared with 0 and 1 in this class.
        /// </summary>
        public uint OpenMode
        {
            get { return _openMode; }
        }
        #endregion
        #region Работа с ядерным плеером
        /// <summary>
        /// Takes a player for the vendor from the shared manager and opens it on the stored window
        /// handle. Any failure is wrapped in PlayerException, including OverflowException from
        /// ToInt32 for a handle wider than 32 bits. OpeningState.Accept lets that exception reach
        /// the CurrentState setter.
        /// </summary>
        private void CreateNativePlayer()
        {
            try
            {
                _player = NativePlayerManagerSingleton.Instance.GetPlayer((MarshalVendor)_deviceVendorType);
                _player.Open((ushort)_deviceVendorType, (ushort)OpenMode, _rtspPath, _windowHandle.ToInt32());
            }
            catch (Exception e)
            {
                throw new PlayerException("Ошибка создания плеера", e);
            }
        }
        private void CloseNativePlayer()
        {
            // Safe to call again: the field is cleared once the player is back with the manager.
            // The frame handler and the state timers test for null to skip work or to reopen.
            if (_player == null)
                return;

            NativePlayerManagerSingleton.Instance.ReleasePlayer(_player);

            _player = null;
            return;
        }
        #endregion

        #region IMediaSource

        public override void Open(IntPtr windowHandle)
        {
            lock (_lockObject)
            {
                // The handle is saved before the state acts, because ClosedState.Open enters
                // Opening, whose Accept creates the player on it.
                _windowHandle = windowHandle;
                CurrentState.Open(windowHandle);
            }
        }

        /// <summary>
        /// From Closed this cascades on one thread: ClosedState.Play enters Opening, which creates
        /// the player, and calls Play again, which OpeningState turns into the playing state.
        /// _isStarted is set only after the state call returns, so an exception leaves it
        /// unchanged.
        /// </summary>
        public override void Play()
        {
            lock (_lockObject)
            {
                CurrentState.Play();
                _isStarted = true;
            }
        }

        public override void Refresh()
        {
            lock (_lockObject)
            {
                CurrentState.Refresh();
            }
        }

        public override void Resume()
        {
            lock (_lockObject)
            {
                CurrentState.Resume();
            }
        }

        public override void Pause()
        {
            lock (_lockObject)
            {
                CurrentState.Pause();
            }
        }

        /// <summary>
        /// _isStarted is cleared even when the state throws, so neither the idle timer nor a later
        /// frame reopens the player.
        /// </summary>
        public override void Stop()
        {
            lock (_lockObject)
            {
                try
                {
                    CurrentState.Stop();
                }
                finally
                {
                    _isStarted = false;
                }
            }
        }
        public override void Close()
        {
            lock (_lockObject)
            {
                try
                {
                    // Status events are unhooked first so none can reach the state while it
                    // closes. Frame data is unhooked later by ClosedState.Accept when the state
                    // moves to Closed.
                    if (DeviceStream != null)
                        DeviceStream.StreamStatusChanged -= _deviceStream_StreamStatusChanged;
                    if (CurrentState == null)
                    {
                        return;
                    }
                    CurrentState.Close();
                }
                finally
                {
                    _isStarted = false;
                }
            }
        }

        /// <summary>
        /// Called from PlayingState.Accept. The flag prevents a second subscription, which would
        /// deliver each frame twice.
        /// </summary>
        private void StartGettingDataFromStream()
        {
            if (!_inputDataStarted && DeviceStream != null)
            {
                DeviceStream.NewFrameData += _deviceStream_NewFrameData;
                _inputDataStarted = true;
            }
        }

        /// <summary>
        /// Called on entry to the closed and process-error states.
        /// </summary>
        private void StopGettingDataFromStream()
        {
            if (_inputDataStarted && DeviceStream != null)
            {
                DeviceStream.NewFrameData -= _deviceStream_NewFrameData;
                _inputDataStarted = false;
            }
        }

        /// <summary>
        /// Frame stepping is not forwarded to the state; both methods do nothing.
        /// </summary>
        public override void ShowNextFrame()
        {
        }

        public override void ShowPrevFrame()
        {

        }
        /// <summary>
        /// Returns the state's answer: false in the closed, error, opening and paused states, true
        /// in the fake state, and true in PlayingState unless a PlayerException occurs.
        /// </summary>
        public override bool IncreasePlaybackSpeed()
        {
            lock (_lockObject)
            {
                return CurrentState.IncreasePlaybackSpeed();
            }
        }
        public override bool DecreasePlaybackSpeed()
        {
            lock (_lockObject)
            {
                return CurrentState.DecreasePlaybackSpeed();
            }
        }

        public override void SaveSnapshoot(string directoryPath, string fileName)
        {
            CurrentState.SaveSnapshoot(directoryPath, fileName);
        }

        /// <summary>
        /// Closes the source, stops and releases the player, unhooks the stream and timer events
        /// and disposes each state. Any exception ends the sequence silently and skips the
        /// remaining steps; _isStarted is cleared in every case.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                Close();
                if (_player != null)
                {
                    // The player is stopped before it goes back to the manager.
                    _player.Stop();
                    CloseNativePlayer();
                }
                _windowHandle = IntPtr.Zero;
                DeviceStream.StreamStatusChanged -= _deviceStream_StreamStatusChanged;
                DeviceStream.OnStopTranslator -= DeviceStream_OnStopTranslator;
                _timerCloseDecoder.Elapsed -= TimerRestartDecoderElapsed;
                _timerCloseDecoder.Stop();
                _closedState.Dispose();
                _openingState.Dispose();
                _playingState.Dispose();
                _playingStateFake.Dispose();
                _pausedState.Dispose();
                _streamErrorState.Dispose();
                _procErrorState.Dispose();
            }
            catch (Exception)
            {
            }
            finally
            {
                _isStarted = false;
            }
        }

        /// <summary>
        /// Pins the array so its address stays fixed while PtrToStructure copies it into a T using
        /// T's marshalling layout. bytes must hold at least the unmanaged size of T.
        /// </summary>
        private static T ByteArrayToStructure<T>(byte[] bytes)
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            var obj = (T)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return obj;
        }
        #endregion

        /// <summary>
        /// Raises PositionChanged on a new thread each time, so subscribers never run on a timer
        /// thread. PlayingState calls it on every 500 ms tick in open mode 1.
        /// </summary>
        private void RaisePositionChangedAsync()
        {
            var thread = new Thread(RaisePositionChanged);
            thread.Start();
        }

        #region States
        /// <summary>
        /// Base of all states. Each state object is bound to one StreamMediaSource and reads or
        /// writes its private fields directly. The defaults here report stream info from
        /// context.StreamInfo and apply volume, sound, aspect ratio and snapshots to the native
        /// player when one exists. Derived states supply Status, Accept (run on entry) and the
        /// command handlers.
        /// </summary>
        private abstract class StateBase : IMediaSource, IDisposable
        {
            #region _ctor
            protected readonly StreamMediaSource context;
            protected StateBase(StreamMediaSource context)
            {
                this.context = context;
            }
            #endregion

            #region (un)Implemented IMediaSource
            public virtual TimeSpan NaturalDuration
            {
                get { return context.StreamInfo.NaturalDuration; }
            }
            /// <summary>
            /// Stored in the source, not in the state, so the value carries over between states.
            /// </summary>
            public virtual TimeSpan Position
            {
                get { return context._position; }
                set { context._position = value; }
            }
            public int Fps
            {
                get
                {
                    return context.StreamInfo.Fps;
                }
            }

            public virtual void SetPosition(uint position)
            {

            }
            /// <summary>
            /// Unpacks a native payload into a stream info structure. A negative fps keeps the
            /// previous value: a payload fps of -1 with a current fps of 25 stores 25. StreamInfo
            /// is then replaced and StreamInfoCahnged is raised.
            /// </summary>
            public virtual void ProcessStreamInfoEvent(byte[] payload)
            {
                var streamInfo = ByteArrayToStructure<NativePlayerWrap.StreamInfo>(payload);

                if (streamInfo.Fps < 0)
                    streamInfo.Fps = context.StreamInfo.Fps;

                context.StreamInfo = streamInfo;
                context.RaiseStreamInfoCahnged();
            }
            /// <summary>
            /// Every listed status is accepted without action; any other value throws
            /// NotImplementedException to the caller.
            /// </summary>
            public virtual void ProcessStreamStateChangedEvent(StreamStatuses streamStatus)
            {
                switch (streamStatus)
                {
                    case StreamStatuses.Opening:
                        break;
                    case StreamStatuses.Closing:
                        break;
                    case StreamStatuses.Playing:
                        break;
                    case StreamStatuses.Paused:
                        break;
                    case StreamStatuses.Closed:
                        break;
                    case StreamStatuses.Disconnected:
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            public virtual FrameSize OriginalFrameSize
            {
                get
                {
                    return context.StreamInfo.FrameSize;
                }
            }
            public virtual uint Bitrate
            {
                get
                {
                    return context.StreamInfo.Bitrate;
                }
            }
            public virtual BitrateType BitrateType
            {
                get
                {
                    return context.StreamInfo.BitrateType;
                }
            }
            public virtual CodecType CodecType
            {
                get { return context.StreamInfo.CodecType; }
            }
            public virtual ContainerType ContainerType
            {
                get { return context.StreamInfo.ContainerType; }
            }
            public virtual bool HasVideo
            {
                get { return context.StreamInfo.HasVideo; }
            }
            public virtual bool HasAudio
            {
                get { return context.StreamInfo.HasAudio; }
            }
            public virtual double SpeedRatio
            {
                get
                {
                    return context._speedRatio;
                }
                set
                {
                    context._speedRatio = value;
                }
            }
            public virtual double Volume
            {
                get { return context._volume; }
                // Clamps to 0..1, so 1.7 becomes 1 and -0.2 becomes 0, then scales to a byte: 0.5
                // gives 127.5, which Convert.ToByte rounds to the even 128. Without a player the
                // old volume is restored, so a volume set before the player exists has no effect.
                // A PlayerException releases the player.
                set
                {
                    var oldvolume = context._volume;
                    if (value < 0)
                        context._volume = 0;
                    if (value > 1)
                        context._volume = 1;
                    if (value >= 0 && value <= 1)
                        context._volume = value;
                    var volume = Convert.ToByte(255 * context._volume);

                    if (context._player == null)
                    {
                        context._volume = oldvolume;
                    }
                    else
                    {
                        try
                        {
                            context._player.SetVolume(volume);
                        }
                        catch (PlayerException exc)
                        {
                            context.GoToProcErrorState(exc);
                        }
                    }
                }
            }
            
            public virtual bool IsSoundEnabled
            {
                get { return context._isSoundEnabled; }
                // Unlike Volume, the flag is kept even when there is no player.
                set
                {
                    context._isSoundEnabled = value;
                    if (context._player != null)
                    {
                        try
                        {
                            context._player.SwitchSound(context._isSoundEnabled);
                        }
                        catch (PlayerException exc)
                        {
                            context.GoToProcErrorState(exc);
                        }
                    }
                }
            }

            public virtual void SwitchOff() { }
            public virtual void ProcessMediaEnded() { }
            /// <summary>
            /// By default a player error releases the native player; the closed and process-error
            /// states override this to do nothing.
            /// </summary>
            public virtual void ProcessPlayerErrorEvent()
            {
                context.GoToProcErrorState(new Exception());
            }

            public virtual IntPtr SurfacePtr
            {
                get
                {
                    return IntPtr.Zero;
                }
            }

            public virtual void Resume()
            {
            }

            public virtual void Refresh()
            {
            }

            /// <summary>
            /// Does nothing without a player. The method is not virtual, so every state saves
            /// snapshots the same way.
            /// </summary>
            public void SaveSnapshoot(string directoryPath, string fileName)
            {
                if (context._player == null)
                    return;
                try
                {
                    context._player.SaveSnapshot(directoryPath, fileName);
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            #endregion
            #region public abstract methods
            /// <summary>
            /// Called for every device frame while this state is current.
            /// </summary>
            public abstract void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e);
            public abstract MediaSourceStatus Status { get; }
            /// <summary>
            /// Runs on entry, inside the CurrentState setter and its lock, after the previous
            /// state's SwitchOff. An exception here sends the source to ProcErrorState.
            /// </summary>
            public abstract void Accept();
            public abstract void ProcessPlayerInitMessage(byte[] messagePayload);
            public abstract void ProcessPlayerLoadedEvent(byte[] payload);
            public abstract void Open(IntPtr windowHandle);
            public abstract void Play();
            public abstract void ShowNextFrame();
            public abstract void ShowPrevFrame();
            public abstract bool IncreasePlaybackSpeed();
            public abstract bool DecreasePlaybackSpeed();
            public abstract void Pause();
            public abstract void Stop();
            public abstract void Close();
            #endregion
            #region IMediaSource raisers 
            public event EventHandler StateChanged;
            public event EventHandler PositionChanged;
            public event EventHandler StreamInfoCahnged;
            public event EventHandler MediaEnded;
            public event EventHandler MediaOpened;
            public event EventHandler OnStopTranslator;

            /// <summary>
            /// Stored even when there is no player. PlayingState.Accept assigns the property to
            /// itself to push the stored mode into a newly created player.
            /// </summary>
            public bool IsOriginalAspectRatio
            {
                get { return context._isOriginalAspectRatio; }
                set
                {
                    context._isOriginalAspectRatio = value;
                    if (context._player != null)
                    {
                        try
                        {
                            context._player.SetStretchMode(context._isOriginalAspectRatio);
                        }
                        catch (PlayerException exc)
                        {
                            context.GoToProcErrorState(exc);
                        }
                    }
                }
            }
            #endregion
            /// <summary>
            /// Copies BufferSize bytes from the frame's unmanaged buffer into a new array, because
            /// the player takes input as a managed byte array. Only players that implement
            /// IHwndPassivePlayer take input; for any other player the copy is dropped.
            /// </summary>
            protected void SendStreamData(FrameDataEventArgs e)
            {
                var buf = new byte[e.BufferSize];
                System.Runtime.InteropServices.Marshal.Copy(e.Buffer, buf, 0, (int)e.BufferSize);

                var tcpPlayer = context._player as IHwndPassivePlayer;

                if (tcpPlayer != null)
                    tcpPlayer.InputData(buf);
            }

            public virtual void Dispose()
            {
            }
        }

        /// <summary>
        /// Current at construction and after Close. It ignores frames and player errors; Open and
        /// Play start the opening sequence.
        /// </summary>
        private class ClosedState : StateBase
        {
            #region _ctor
            public ClosedState(StreamMediaSource context)
                : base(context)
            {
            }
            #endregion
            #region IstateOverride
            public override void ProcessPlayerErrorEvent()
            {
            }
            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
            }
            #endregion
            #region IMedisSource Override

            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Closed; }
            }

            /// <summary>
            /// Unhooks frame data, then releases the player only when there was a previous state.
            /// The first assignment in the constructor therefore leaves the player alone.
            /// </summary>
            public override void Accept()
            {
                context.StopGettingDataFromStream();
                if (context.PreviewState != null && context._player != null)
                {
                    try
                    {
                        context.CloseNativePlayer();
                    }
                    catch (Exception e)
                    {
                        context.GoToProcErrorState(e);
                    }
                }
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {
            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {
            }

            public override void Open(IntPtr windowHandle)
            {
                context.GoToOpeningState();
            }

            /// <summary>
            /// Enters Opening, which creates the player, then calls the outer Play again so the
            /// now-current OpeningState moves on to playing.
            /// </summary>
            public override void Play()
            {
                context.GoToOpeningState();
                context.Play();
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                return false;
            }

            public override bool DecreasePlaybackSpeed()
            {
                return false;
            }

            public override void Pause()
            {

            }

            public override void Stop()
            {

            }

            public override void Close()
            {

            }

            #endregion
        }

        /// <summary>
        /// CurrentState is pointed here when a state's Accept throws. Every command is ignored
        /// while it is current.
        /// </summary>
        private class ProcErrorState : StateBase
        {
            #region _ctor
            public ProcErrorState(StreamMediaSource context)
                : base(context)
            {
            }
            #endregion
            #region IstateOverride

            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
            }
            #endregion
            #region IMedisSource Override

            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Error; }
            }

            /// <summary>
            /// Runs only when this state is assigned through the setter. It stops frame data and
            /// releases the player.
            /// </summary>
            public override void Accept()
            {
                context.StopGettingDataFromStream();
                context.CloseNativePlayer();
            }

            public override void ProcessPlayerErrorEvent()
            {
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {

            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {

            }

            public override void Open(IntPtr windowHandle)
            {
            }

            public override void Play()
            {
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                return false;
            }

            public override bool DecreasePlaybackSpeed()
            {
                return false;
            }

            public override void Pause()
            {

            }

            public override void Stop()
            {

            }

            public override void Close()
            {

            }

            #endregion
        }

        /// <summary>
        /// Error state for the device stream; on entry it schedules a return to Opening after 2 s.
        /// </summary>
        private class DeviceStreamErrorState : StateBase
        {
            #region _ctor
            public DeviceStreamErrorState(StreamMediaSource context)
                : base(context)
            {
            }
            #endregion
            #region IstateOverride

            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
            }
            #endregion
            #region IMedisSource Override

            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Error; }
            }

            public override void Accept()
            {
                // Waits on a separate thread so Accept returns at once and _lockObj is not held
                // during the 2 s delay. After the wait, entering Opening creates a new native
                // player.
                new Thread(() =>
                {
                    Thread.Sleep(2 * 1000);
                    context.GoToOpeningState();
                }).Start();
                
            }
            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {

            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {

            }

            public override void Open(IntPtr windowHandle)
            {
            }

            public override void Play()
            {
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                return false;
            }
            public override bool DecreasePlaybackSpeed()
            {
                return false;
            }

            public override void Pause()
            {

            }

            public override void Stop()
            {

            }

            public override void Close()
            {

            }

            #endregion
        }

        /// <summary>
        /// Created once per source, so _nextOperation keeps its value across visits.
        /// </summary>
        private class OpeningState : StateBase
        {
            /// <summary>
            /// Decides which state to enter when the player sends its init message. Pause, Stop and
            /// Close set it.
            /// </summary>
            private volatile Operation _nextOperation;
            #region _ctor
            public OpeningState(StreamMediaSource context)
                : base(context)
            {
                // Starting at Pause means an init message with no earlier command leaves the
                // source paused.
                _nextOperation = Operation.Pause;
            }
            #endregion
            #region IstateOverride
            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
                SendStreamData(e);
            }
            #endregion
            #region IMedisSource Override
            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Opening; }
            }

            /// <summary>
            /// Creates and opens the native player. A PlayerException propagates to the
            /// CurrentState setter, which switches to the process-error state.
            /// </summary>
            public override void Accept()
            {
                context.CreateNativePlayer();
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {
                // Play moves to playing and Pause to paused. Close does nothing here because Close
                // has already moved the source to Closed. Any other value throws.
                switch (_nextOperation)
                {
                    case Operation.Play:
                        context.GoToPlayingState();
                        break;
                    case Operation.Pause:
                        context.GoToPauseState();
                        break;
                    case Operation.Close:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {

            }

            public override void Open(IntPtr windowHandle)
            {
            }

            public override void Play()
            {
                // Moves straight to playing without waiting for the init message.
                context.GoToPlayingState();
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                return false;
            }

            public override bool DecreasePlaybackSpeed()
            {
                return false;
            }

            public override void Pause()
            {
                lock (this)
                {
                    _nextOperation = Operation.Pause;
                }
            }

            public override void Stop()
            {
                lock (this)
                {
                    _nextOperation = Operation.Pause;
                }
            }

            public override void Close()
            {
                // Records Close so a later init message is ignored, then closes the source.
                _nextOperation = Operation.Close;
                context.GoToClosingState();
            }

            #endregion
        }

        private class PausedState : StateBase
        {
            #region _ctor
            public PausedState(StreamMediaSource context)
                : base(context)
            {
            }
            #endregion
            #region IstateOverride
            /// <summary>
            /// Frames keep flowing to the player while paused; a failure while sending releases the
            /// player.
            /// </summary>
            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
                try
                {
                    SendStreamData(e);
                }
                catch (Exception exception)
                {
                    context.GoToProcErrorState(exception);
                }
            }
            #endregion
            #region IMedisSource Override
            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Paused; }
            }

            /// <summary>
            /// Pauses the player if there is one; a PlayerException releases it.
            /// </summary>
            public override void Accept()
            {
                try
                {
                    if (context._player != null)
                        context._player.Pause();
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void SwitchOff()
            {
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {

            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {
            }

            public override void Open(IntPtr windowHandle)
            {
            }

            public override void Play()
            {
                // PlayingState.Accept then restarts the player and its polling.
                context.GoToPlayingState();
            }

            public override void Refresh()
            {
                try
                {
                    context._player.Refresh();
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                return false;
            }

            public override bool DecreasePlaybackSpeed()
            {
                return false;
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {

            }

            public override void Close()
            {
                context.GoToClosingState();
            }

            #endregion
        }

        /// <summary>
        /// Used for retranslator fake streams. No native player is involved, and Position advances
        /// by 1 s per timer tick while this state is current.
        /// </summary>
        private class PlayingStateFake : StateBase
        {
            private readonly System.Timers.Timer _getStreamInfoTimer = new System.Timers.Timer(1000);
            #region _ctor
            public PlayingStateFake(StreamMediaSource context)
                : base(context)
            {
                _getStreamInfoTimer.Elapsed += _getStreamInfoTimer_Elapsed;
            }

            /// <summary>
            /// Runs each second on a timer thread. Three ticks after entering with Position at 0,
            /// it reports 3 s. The position is held by the source, so on re-entry it continues from
            /// the last value.
            /// </summary>
            private void _getStreamInfoTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                Position = Position.Add(TimeSpan.FromSeconds(1));
                context.RaisePositionChangedAsync();
            }
            #endregion
            #region IstateOverride

            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {


            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {

            }
            #endregion
            #region IMedisSource Override

            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Playing; }
            }

            /// <summary>
            /// Starts the 1 s timer; SwitchOff stops it when another state takes over.
            /// </summary>
            public override void Accept()
            {
                _getStreamInfoTimer.Start();
            }

            public override void SwitchOff()
            {
                _getStreamInfoTimer.Stop();
            }

            public override void Open(IntPtr windowHandle)
            {
            }

            public override void Play()
            {
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            /// <summary>
            /// Both speed methods report success without changing any speed.
            /// </summary>
            public override bool IncreasePlaybackSpeed()
            {
                return true;
            }

            public override bool DecreasePlaybackSpeed()
            {
                return true;
            }

            public override void SetPosition(uint position)
            {

            }

            public override void Refresh()
            {
            }

            public override void Pause()
            {
                // Moves to paused. SwitchOff stops this timer, and with no native player
                // PausedState.Accept does nothing.
                context.GoToPauseState();
            }

            public override void Stop()
            {

            }

            public override void Close()
            {
                context.GoToClosingState();
            }
            
            /// <summary>
            /// Unhooks and disposes the timer so no further tick callbacks run.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                _getStreamInfoTimer.Elapsed -= _getStreamInfoTimer_Elapsed;
                _getStreamInfoTimer.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// Normal playback state. It starts the player on entry and polls it every 500 ms for
        /// stream info and, in open mode 1, for the position.
        /// </summary>
        private class PlayingState : StateBase
        {
            /// <summary>
            /// Polling interval in milliseconds; it is also the minimum position step per tick in
            /// open mode 1.
            /// </summary>
            private const int _timer = 500;
            /// <summary>
            /// Cleared on each entry so MediaOpened is raised once per visit, on the first stream
            /// info event.
            /// </summary>
            private bool _isOpenedFlag;       
            /// <summary>
            /// Last position in milliseconds. It is not reset on entry, so the reported position
            /// never moves back.
            /// </summary>
            private long _position;
            private readonly System.Timers.Timer _getStreamInfoTimer = new System.Timers.Timer(_timer);
            #region _ctor
            public PlayingState(StreamMediaSource context)
                : base(context)
            {
                _getStreamInfoTimer.Elapsed += _getStreamInfoTimer_Elapsed;
            }

            /// <summary>
            /// Runs on a timer thread and returns early once the player is gone. Bitrate and frame
            /// size come from the player; fps comes from the device stream when its vendor type is
            /// 3, and from the player otherwise.
            /// </summary>
            private void _getStreamInfoTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                try
                {
                    if (context._player == null)
                        return;
                    var streamInfo = context._player.GetStreamInfo();
                    context.StreamInfo.Bitrate = (uint)streamInfo.Bitrate;

                    if (context._deviceStream != null && context._deviceStream.DeviceVendorType == 3)
                    {
                        try
                        {
                            context.StreamInfo.Fps = (int)context.DeviceStream.FrameRate;
                        }
                        catch (Exception)
                        {
                            //ignore
                        }
                    }
                    else
                        context.StreamInfo.Fps = streamInfo.Fps;
                    
                    context.StreamInfo.FrameSize = new FrameSize((uint)streamInfo.FrameWidth, (uint)streamInfo.FrameHeight);
                    if (context.OpenMode == 1)
                    {
                        // Takes the player's position when it has moved ahead, otherwise advances
                        // by one interval. From 2000 ms, a report of 1800 gives 2500 and a report
                        // of 3000 gives 3000.
                        _position = streamInfo.Position > _position ? streamInfo.Position : _position + _timer;
                        UpdateCurrentPlaybackPosition(_position);
                    }
                    context.RaiseStreamInfoCahnged();
                }
                catch (Exception exc)
                {
                    // Any polling failure releases the player, and later ticks then return early
                    // until the player is recreated.
                    context.GoToProcErrorState(exc);
                }
            }
            #endregion

            void UpdateCurrentPlaybackPosition(long position)
            {
                Position = TimeSpan.FromMilliseconds(position);
                context.RaisePositionChangedAsync();
            }


            #region IstateOverride

            public override void ProcessRecievedDataFromDeviceStream(FrameDataEventArgs e)
            {
                try
                {
                    SendStreamData(e);                   
                }
                catch (Exception exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void ProcessPlayerInitMessage(byte[] messagePayload)
            {


            }

            public override void ProcessPlayerLoadedEvent(byte[] payload)
            {

            }
            #endregion
            #region IMedisSource Override

            public override MediaSourceStatus Status
            {
                get { return MediaSourceStatus.Playing; }
            }

            public override void Accept()
            {
                // Order matters. The player must already exist; a null player throws here and the
                // setter falls back to the process-error state. Frame data is hooked only after
                // Play, the stored aspect ratio is reapplied, and polling starts last. The
                // GetStreamInfo result is discarded.
                _isOpenedFlag = false;
                context._player.Play();
                context.StartGettingDataFromStream();
                context._player.GetStreamInfo();
                IsOriginalAspectRatio = IsOriginalAspectRatio;
                _getStreamInfoTimer.Start();
            }

            public override void SwitchOff()
            {
                _getStreamInfoTimer.Stop();
            }

            public override void Open(IntPtr windowHandle)
            {
            }

            /// <summary>
            /// Raises MediaOpened only for the first stream info event after entering the state.
            /// </summary>
            public override void ProcessStreamInfoEvent(byte[] payload)
            {
                base.ProcessStreamInfoEvent(payload);
                if (!_isOpenedFlag)
                {
                    context.RaiseMediaOpened();
                    _isOpenedFlag = true;
                }
            }

            public override void Play()
            {
                if (context._player == null)
                    return;
                try
                {
                    context._player.Play();
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void ShowNextFrame()
            {

            }

            public override void ShowPrevFrame()
            {

            }

            public override bool IncreasePlaybackSpeed()
            {
                // Changes the device stream's speed first, then the player's. A PlayerException
                // from either releases the player and returns false; other exceptions propagate.
                try
                {                                       
                    if (context.DeviceStream != null)
                    {
                        context.DeviceStream.IncreaseSpeed();
                    }

                    context._player.IncreasePlaybackSpeed();
                    return true;
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
                return false;
            }

            public override bool DecreasePlaybackSpeed()
            {
                try
                {
                    if (context.DeviceStream != null)
                    {
                        context.DeviceStream.DecreaseSpeed();
                    }
                    context._player.DecreasePlaybackSpeed();
                    return true;
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
                return false;
            }

            public override void SetPosition(uint position)
            {

            }

            public override void Refresh()
            {
                if (context._player == null)
                    return;
                try
                {
                    context._player.Refresh();
                }
                catch (PlayerException exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }                        

            public override void Pause()
            {
                try
                {
                    // Exceptions thrown by the transition are caught here and release the player
                    // rather than reaching the caller.
                    context.GoToPauseState();
                }
                catch (Exception exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void Stop()
            {

            }

            public override void Close()
            {
                try
                {
                    context.GoToClosingState();
                }
                catch (Exception exc)
                {
                    context.GoToProcErrorState(exc);
                }
            }

            public override void Dispose()
            {
                base.Dispose();
                _getStreamInfoTimer.Elapsed -= _getStreamInfoTimer_Elapsed;
                _getStreamInfoTimer.Dispose();
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Runs on the finalizer thread and goes through the full Dispose, which swallows its own
        /// exceptions.
        /// </summary>
        ~StreamMediaSource()
        {
            Dispose();
        }

        /// <summary>
        /// The next step OpeningState takes when the player's init message arrives.
        /// </summary>
        private enum Operation
        {
            Play,
            Pause,
            Close
        }
    }
}
