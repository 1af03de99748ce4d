/*
 * Abstract base for live stream sources that drive a player through a state machine. The
 * constructor builds one instance of each of six states and starts in the closed one. Open, Play,
 * Pause and Close are forwarded under _lockObject to the current state. States advance the source
 * through the GoTo methods: each logs the move, reports a StreamStatus through the derived class
 * and swaps CurrentState, whose setter switches the old state off and accepts the new one. Volume,
 * sound, zoom and snapshot requests go straight to _player. Player failures in volume or sound
 * calls move the source to the processing error state.
 */
using System;
using GARVOLIX.Utils.Logger;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources.StreamSourceStates;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using System.Threading;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.MediaSource.MediaSources
{
    using Task = System.Threading.Tasks.Task;
    internal abstract class BaseStreamMediaSource : IBaseStreamMediaSource
    {
        /// <summary>
        /// Receives the player's connection-lost callback and hands it to whatever state is current
        /// when the task runs. It runs on a thread-pool task, so the callback returns without
        /// waiting for the state's handling.
        /// </summary>
        protected class ConnectionLostHandler : IHwndPlayerCallback
        {
            private readonly BaseStreamMediaSource _sdkStreamMediaSource;

            public ConnectionLostHandler(BaseStreamMediaSource sdkStreamMediaSource)
            {
                _sdkStreamMediaSource = sdkStreamMediaSource;
            }

            #region Implementation of IHwndPlayerCallback

            void IHwndPlayerCallback.OnConnectionLost()
            {
                Task.Factory.StartNew(() => _sdkStreamMediaSource.CurrentState.OnConnectionLost());
            }

            #endregion
        }

        /// <summary>
        /// Built once in the constructor and bound to this source.
        /// </summary>
        protected ConnectionLostHandler _connectionLostHandler;


        protected bool _originalAspectRatio = false;

        /// <summary>
        /// Holds the last zoom rectangle the player accepted in Zoom; PerformZoom replays it.
        /// </summary>
        protected ZoomInfo _zoomInfo;

        /// <summary>
        /// Guards _currentState and serialises Open, Play, Pause, Close and state changes. Monitor
        /// locks are re-entrant, so the CurrentState setter can read the getter while it already
        /// holds this lock.
        /// </summary>
        protected readonly object _lockObject = new object();

        private StreamSourceStates.StateBase _currentState;

        protected IntPtr _windowHandle;

        /// <summary>
        /// Volatile so reads outside the lock see the latest write; Play sets it, Close and Dispose
        /// clear it.
        /// </summary>
        protected volatile bool _isStarted;

        private double _volume;

        private bool _isSoundEnabled;

        protected IHwndPlayer _player;

        private StreamParameters _streamParameters = new StreamParameters();

        private bool _isDisposed = false;

        /// <summary>
        /// One instance of each state is created in the constructor and reused for every
        /// transition. A state therefore keeps its fields across visits until Dispose disposes all
        /// six.
        /// </summary>
        private readonly ClosedState _closedState;

        private readonly OpeningState _openingState;

        private readonly PlayingState _playingState;

        private readonly PausedState _pausedState;

        private readonly ProcErrorState _procErrorState;

        private readonly ReconnectionState _reconnectionState;

        /// <summary>
        /// Opaque integer from the constructor, written at the start of each transition log line.
        /// </summary>
        protected int _userData;

        /// <summary>
        /// Left for derived classes to assign; CancelPlayerCreation cancels through the token
        /// source below.
        /// </summary>
        protected Task _createPlayerTask;

        protected CancellationTokenSource _createPlayerTaskCancellationTokenSource;

        private IRetranslatorStream _deviceStream;

        protected IRetranslatorStream DeviceStream
        {
            get { return _deviceStream; }
            set { _deviceStream = value; }
        }

        /// <summary>
        /// A null stream throws before any state exists. The closed state is entered last, when
        /// there is no previous state, so nothing is switched off and only its Accept runs.
        /// </summary>
        protected BaseStreamMediaSource(IRetranslatorStream deviceStream, int userData = 0)
        {

            DeviceStream = deviceStream;
            if (DeviceStream == null)
            {
                throw new ArgumentNullException("deviceStream");
            }

            _userData = userData;
            _connectionLostHandler = new ConnectionLostHandler(this);

            _closedState    = new ClosedState(this);
            _openingState   = new OpeningState(this);
            _playingState   = new PlayingState(this);
            _pausedState    = new PausedState(this);
            _procErrorState = new ProcErrorState(this);
            _reconnectionState = new ReconnectionState(this);
      
            CurrentState = _closedState;
   
        }

        public string GetCodec()
        {
            // Unknown codecs are reported as a fixed placeholder string instead of the enum name.
            if (_streamParameters.CodecType == CodecType.Unknown)
            return "n\\a";
            else
                return _streamParameters.CodecType.ToString();
        }

        public int Fps
        {
            get { return (int)_streamParameters.Fps; }
        }

        public uint OriginalFrameSizeHeight
        {
            get { return _streamParameters.FrameHeight; }
        }

        public uint OriginalFrameSizeWidth
        {
            get { return _streamParameters.FrameWidth; }
        }

        public uint Bitrate
        {
            get { return _streamParameters.Bitrate; }
        }

        /// <summary>
        /// Clamps to 0..1, scales to a byte with rounding and sends it to the player. For example,
        /// 0.5 gives 127.5, which Convert.ToByte rounds to the even 128, and 1.7 is clamped to 1.0,
        /// giving 255. A NaN matches none of the checks, so the old volume is kept.
        /// </summary>
        public double Volume
        {
            get { return _volume; }
            set
            {
                var oldVolume = _volume;

                if (value < 0.0) 
                { 
                    _volume = 0.0; 
                }

                if (value > 1.0)
                { 
                    _volume = 1.0; 
                }

                if (value >= 0.0 && value <= 1.0) 
                {
                    _volume = value;
                }

                byte newVolume = Convert.ToByte(255.0 * _volume);

                // Without a player the stored volume is rolled back, so setting Volume before a
                // player exists has no lasting effect.
                if (_player == null)
                {
                    _volume = oldVolume;
                    return;
                }

                try
                {
                    _player.SetVolume(newVolume);
                }
                catch (PlayerException)
                {
                    // A player failure keeps the new volume value but moves the source to the
                    // processing error state.
                    GoToProcErrorState(CurrentState);
                }
            }
        }

        /// <summary>
        /// Unlike Volume, the new value is kept when no player exists.
        /// </summary>
        public bool IsSoundEnabled
        {
            get { return _isSoundEnabled; }
            set
            {
                var wasSoundEnabled = _isSoundEnabled;
                _isSoundEnabled = value;

                if (_player != null)
                {
                    try
                    {
                        // Makes up to five attempts, sleeping 300 ms after each failure, which
                        // blocks the caller for up to 1.5 s. The post-decrement leaves tryNumber
                        // at -1 only when all five attempts fail; success on the fifth leaves 0.
                        // The check below therefore reverts the flag just in the all-failed case.
                        int tryNumber = 5;
                        while (tryNumber-- > 0 && !_player.SwitchSound(_isSoundEnabled))
                        {
                            Thread.Sleep(300);
                        }

                        if (tryNumber < 0)
                        {
                            _isSoundEnabled = wasSoundEnabled;
                        }
                    }
                    catch (PlayerException)
                    {
                        GoToProcErrorState(CurrentState);
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes both take _lockObject, so a transition is never seen half done.
        /// </summary>
        protected StreamSourceStates.StateBase CurrentState
        {
            get
            {
                lock (_lockObject)
                {
                    return _currentState;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    // Null is ignored, leaving the current state in place.
                    if (value == null)
                        return;

                    // Reading the getter re-enters the lock already held. The old state is
                    // switched off before the new state's Accept runs.
                    PreviousState = CurrentState;
                    _currentState = value;

                    //Выключаем неактуальное на данный момент состояния
                    if (PreviousState != null)
                        PreviousState.SwitchOff();

                    //Переходим в это состояние, предварительно проверив корректность конфигурации
                    try
                    {
                        _currentState.Accept();
                    }
                    catch (Exception)
                    {
                        // If Accept throws, the source lands in the error state without calling
                        // its Accept or reporting a status. PreviousState still points at the
                        // state that was left.
                        _currentState = this._procErrorState;
                    }
                }
            }
        }

        private StreamSourceStates.StateBase _previousState;

        protected StreamSourceStates.StateBase PreviousState
        {
            get
            {
                return _previousState;
            }
            set
            {
                _previousState = value;
            }
        }

        /// <summary>
        /// Replays the stored zoom and returns false when the stored rectangle is not valid.
        /// </summary>
        public bool PerformZoom()
        {
            if(_zoomInfo.IsValid)
            {
                return _player.Zoom(_zoomInfo.X, _zoomInfo.Y, _zoomInfo.Width, _zoomInfo.Height);
            }

            return false;
        }

        public bool IsOriginalAspectRatio
        {
            get
            {
                return _originalAspectRatio;
            }
        }

        /// <summary>
        /// The handle is stored before the state acts, so the state can read it from _windowHandle.
        /// </summary>
        public void Open(IntPtr windowHandle)
        {
            lock(_lockObject)
            {
                _windowHandle = windowHandle;
                CurrentState.Open(windowHandle);
            }
        }

        public void Play()
        {
            lock (_lockObject)
            {
                CurrentState.Play();
                // Marked started after the state call returns, whether or not the state began
                // playback; an exception from the state leaves the flag unchanged.
                _isStarted = true;
            }
        }

        public StreamParameters StreamParameters
        {
            get
            {
                return _streamParameters;
            }
            set
            {
                _streamParameters = value;
            }
        }

        public void Pause()
        {
            lock (_lockObject)
            {
                CurrentState.Pause();
            }
        }

        public void SaveSnapshot(string directoryPath, string fileName)
        {
            if(_player != null)
            {
                _player.SaveSnapshot(directoryPath, fileName);
            }
        }

        public bool Zoom(int x, int y, int width, int height)
        {
            var info = new ZoomInfo(x, y, width, height);
            // An invalid rectangle or a missing player returns false without calling the player;
            // _zoomInfo changes only when the player succeeds.
            if(info.IsValid && _player != null)
            {
                var isSuccessful = _player.Zoom(x, y, width, height);
                if(isSuccessful)
                {
                    _zoomInfo = info;
                }

                return isSuccessful;
            }

            return false;
        }

        public event EventHandler StreamInfoCahnged;
  
        /// <summary>
        /// The caller passes itself only so the log line can name the state being left.
        /// </summary>
        public void GoToClosingState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "ClosingState");
            SetStreamStatus(StreamStatus.Inactive);
            CurrentState = _closedState;
        }

        public void GoToPauseState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "PauseState");
            // Pause reports the Inactive status, as the stream status has no paused value.
            SetStreamStatus(StreamStatus.Inactive);
            CurrentState = _pausedState;
        }

        public void GoToPlayingState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "PlayingState");
            SetStreamStatus(StreamStatus.Active);
            CurrentState = _playingState;
        }

        public void GoToOpeningState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "OpeningState");
            SetStreamStatus(StreamStatus.TryConnecting);        
            CurrentState = _openingState;
        }

        public void GoToReconnectionState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "ReconnectionState");
            // Reconnection reports TryConnecting, the same status as the first connection attempt.
            SetStreamStatus(StreamStatus.TryConnecting);
            CurrentState = _reconnectionState;
        }

        public void GoToProcErrorState(StateBase whoAreCallingThisMethod)
        {
            LogStateTransition(whoAreCallingThisMethod, "ProcErrorState");
            // Processing errors are reported as a video timeout fault.
            SetStreamStatus(StreamStatus.VideoTimeoutFault);
            CurrentState = _procErrorState;
        }

        /// <summary>
        /// Does nothing until a token source has been assigned; cancellation is only requested, not
        /// awaited.
        /// </summary>
        public void CancelPlayerCreation()
        {
            if (_createPlayerTaskCancellationTokenSource != null)
            {
                _createPlayerTaskCancellationTokenSource.Cancel();
            }
        }

        public abstract void StartGettingDataFromStream();

        public abstract void StopGettingDataFromStream();

        public abstract Task CreatePlayer();

        public abstract Task ClosePlayer();

        protected abstract void SetStreamStatus(StreamStatus newStatus);

        public IHwndPlayer Player { get { return _player; } }

        private void LogStateTransition(StateBase whoAreCallingThisMethod, string newState)
        {
            // Prefixes the line with _userData, names the calling state's type and prints the
            // player id, or a marker when there is no player.
            Logger.Debug("{0} Переход из состояния {1} в состояние {2}. Player {3}", _userData, whoAreCallingThisMethod.GetType().Name, newState, _player != null ? _player.PlayerId : "is null");
        }

        public abstract void RaiseNeedRestart();

        /// <summary>
        /// Закрытие потока.
        /// </summary>
        public virtual void Close()
        {
            // _isStarted is cleared in finally, so it is false even when the state's Close throws.
            lock (_lockObject)
            {
                try
                {
                    if (CurrentState == null)
                        return;

                    CurrentState.Close();
                }
                finally
                {
                    _isStarted = false;
                }
            }
        }

        public void RaiseStreamInfoChanged()
        {
            // Copies the delegate first, so an unsubscribe on another thread between the check and
            // the call cannot lead to a null invocation.
            var handler = StreamInfoCahnged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }


      
        public virtual void Dispose()
        {
            try
            {
                // _isDisposed is set before closing, so a second call returns at once even if the
                // first one failed part way.
                if (_isDisposed)
                {
   
                    return;
                }

                _isDisposed = true;
                
                //Закрываем поток
                Close();

                //Сбрасываем свойство для хранения дескриптора окна
                _windowHandle = IntPtr.Zero;

                // All six states are disposed here. Any exception, including one from Close, is
                // swallowed and skips the disposals that follow it.
                _closedState.Dispose();
                _openingState.Dispose();
                _playingState.Dispose();
                _pausedState.Dispose();
                _procErrorState.Dispose();
                _reconnectionState.Dispose();
            }
            catch (Exception)
            {
            }
            finally
            {
                _isStarted = false;
            }
        }
 
      
    }
}
