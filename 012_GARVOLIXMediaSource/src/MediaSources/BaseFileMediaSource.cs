/*
 * Plays one recorded file in a native player attached to a window, limited to a Start–End time
 * interval. Open starts a background task that takes a player from GetPlayer, opens the file
 * through the subclass and sets _playerCreated. The control methods wait on that signal before
 * they touch _player. While playback runs, a background loop refreshes the stream parameters every
 * 300 ms. Stop cancels that loop and the creation, then gives the player to
 * NativePlayerManagerSingleton once creation ends. Dispose runs Stop once, and _lockObject guards
 * each swap of _player between a real player and the NullPlayer placeholder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources {
    using Task = System.Threading.Tasks.Task;
  internal abstract class BaseFileMediaSource : IPlayerCallbackHandler {
    #region Constants and static fields

    /// <summary>
    /// Delay in milliseconds between stream info refreshes in the updater loop.
    /// </summary>
    private const int UpdatePeriod = 300;

    /// <summary>
    /// Held in _player whenever no real player is attached, so calls such as SetVolume need no null
    /// check; PlayerIsNull compares against this instance.
    /// </summary>
    private static readonly IHwndPlayer NullPlayer = new NullHwndPlayer();

    #endregion

    #region Fields

    /// <summary>
    /// Serializes creation, the assignment of _player and its release between the creation task and
    /// the close continuation.
    /// </summary>
    protected readonly object _lockObject = new object();

    /// <summary>
    /// Set while playback runs; Play, Pause and ShowNextFrame change it, and the updater loop reads
    /// it.
    /// </summary>
    protected readonly ManualResetEventSlim _isPlaying = new ManualResetEventSlim(false);
    /// <summary>
    /// Set once a player has been taken and opened; WaitPlayerCreated blocks on it for up to 10
    /// seconds.
    /// </summary>
    private readonly ManualResetEventSlim _playerCreated = new ManualResetEventSlim(false);

    private readonly string _pathToFile;
    protected readonly PlayerCallback _playerCallbackHandler;

    private Task _createPlayerTask;
    protected StreamParameters _streamParameters = new StreamParameters();
    protected readonly DateTime _initialPosition;
    protected volatile bool _isDisposed;
    private bool _isSoundEnabled;
    protected IHwndPlayer _player;
    protected CancellationTokenSource _tokenSourceCreatePlayer;
    private CancellationTokenSource _updatingCts;
    private double _volume;
    protected IntPtr _windowHandle;

    #endregion

    /// <summary>
    /// _player starts as NullPlayer, so the Volume and IsSoundEnabled setters below reach the
    /// placeholder; Volume = 1 stores 1.0 and sends 255.
    /// </summary>
    protected BaseFileMediaSource(DateTime start, DateTime end, DateTime initialPosition, string pathToFile) {
      _player = NullPlayer;

      Start = start;
      End = end;
      _initialPosition = initialPosition;
      Position = _initialPosition;
      _pathToFile = pathToFile;

      _playerCallbackHandler = new PlayerCallback(this);

      SpeedRatio = 1;
      Volume = 1;
      IsSoundEnabled = false;
    }

    #region Adding parameters and methods

    public string GetCodec() {
      // Unknown means no stream info has been read yet.
      if(_streamParameters.CodecType == CodecType.Unknown) {
        return "n\\a";
      }
      return _streamParameters.CodecType.ToString();
    }

    #endregion

    #region Properties

    public bool IsDisposed {
      get {
        return _isDisposed;
      }
    }

    public uint OriginalFrameSizeHeight {
      get {
        return _streamParameters.FrameHeight;
      }
    }

    public uint OriginalFrameSizeWidth {
      get {
        return _streamParameters.FrameWidth;
      }
    }

    public uint Bitrate {
      get {
        return _streamParameters.Bitrate;
      }
    }

    public int Fps {
      get {
        // The cast to int drops any fraction of the frame rate.
        return (int)_streamParameters.Fps;
      }
    }

    public double Volume {
      get {
        return _volume;
      }
      set {
        if(_isDisposed) {
          return;
        }

        if(value > 1.0) {
          value = 1.0;
        }

        if(value < 0.0) {
          value = 0.0;
        }

        // The clamped 0..1 value is scaled to a byte, for example 0.5 → Math.Round(127.5) = 128,
        // while _volume keeps the unscaled value.
        var volume = (byte)Math.Round(value * 255);
        _player.SetVolume(volume);
        _volume = value;
      }
    }

    public bool IsSoundEnabled {
      get {
        return _isSoundEnabled;
      }
      set {
        if(_isDisposed) {
          return;
        }

        // The flag changes only when the player accepts the switch, so the getter shows the last
        // accepted state.
        if(_player.SwitchSound(value)) {
          _isSoundEnabled = value;
        }
      }
    }

    public string PathToFile {
      get {
        return _pathToFile;
      }
    }

    public DateTime Start { get; private set; }

    public DateTime End { get; private set; }

    public DateTime InitialPosition {
      get {
        return _initialPosition;
      }
    }

    public DateTime Position { get; protected set; }

    public double SpeedRatio { get; protected set; }

    #endregion

    protected bool PlayerIsNull() {
      return ReferenceEquals(_player, NullPlayer);
    }

    #region IPlayerCallbackHandler implementation
    public abstract void PlayerCallbackHandler();
    #endregion

    #region Player open

    public virtual bool CanOpen {
      get {
        return true;
      }
    }

    /// <summary>
    /// If an earlier Open started a creation task, Stop cancels it and releases its player before
    /// the new one is made.
    /// </summary>
    public void Open(IntPtr windowHandle) {
      ThrowIfDisposed();

      if(_createPlayerTask != null) {
        Stop();
      }

      _windowHandle = windowHandle;

      _createPlayerTask = CreateNativePlayer(PathToFile, _initialPosition);
      // Success reads stream info; a faulted creation disposes the source below. Cancellation does
      // neither.
      _createPlayerTask.ContinueWith(t => UpdateStreamInfo(), TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);

      // Blocks the caller until creation ends; a fault disposes the source and comes out here as an
      // AggregateException.
      try {
        _createPlayerTask.Wait();
      } catch(AggregateException) when(_createPlayerTask.IsFaulted) {
        // Cancellation also surfaces from Wait as an AggregateException, but the filter lets it
        // pass without disposing the source.
        Dispose();
        throw;
      }
    }

    /// <summary>
    /// May return null, which CreateNativePlayer turns into a PlayerException.
    /// </summary>
    protected abstract IHwndPlayer GetPlayer();

    protected abstract void OpenPlayer(string pathToFile, DateTime initialPosition);

    protected virtual void OnAfterOpen(CancellationToken token) {
      // stab
    }

    /// <summary>
    /// Returns a task started with the creation token, so a cancel before it runs leaves it
    /// canceled. Inside, the token is checked before the lock and again after a player is taken.
    /// </summary>
    protected Task CreateNativePlayer(string pathToFile, DateTime initialPosition) {
      lock(_lockObject) {
        ThrowIfDisposed();
        _tokenSourceCreatePlayer = new CancellationTokenSource();
        CancellationToken token = _tokenSourceCreatePlayer.Token;

        Logger.Debug("CreateNativePlayer. Current player: {0}", _player.PlayerId);

        return Task.Factory.StartNew(() => {
          if(token.IsCancellationRequested) {
            return;
          }

          lock(_lockObject) {
            // The pool gives null when no host takes the player.
            _player = GetPlayer() ?? NullPlayer;
            if(PlayerIsNull()) {
              throw new PlayerException(Resource.ErrorCreatingPlayer, null);
            }

            // The player just taken stays in _player, so the close continuation can still release
            // it.
            if(token.IsCancellationRequested) {
              return;
            }

            OpenPlayer(pathToFile, initialPosition);
            _playerCreated.Set();
          }

          // Runs outside the lock, after _playerCreated is set.
          OnAfterOpen(token);
        }, token);
      }
    }

    protected void WaitPlayerCreated() {
      try {
        // Waits at most 10000 ms; if no player was opened in time, this throws a TimeoutException.
        if(!_playerCreated.Wait(10000)) {
          throw new TimeoutException("WaitPlayerCreated timeout");
        }
      } catch(AggregateException e) {
        foreach(var ex in e.InnerExceptions) {
          Logger.Debug("WaitCreatePlayerComplete exception {0}: {1}", ex, ex.Message);
      }
        throw e;
      }
    }
    #endregion

    #region Player controls

    public void Play() {
      ThrowIfDisposed();

      // Returns quietly when already playing or when the position is outside the working interval.
      if(_isPlaying.IsSet || !IsInsideWorkingInterval()) {
        return;
      }

      try {
        WaitPlayerCreated();
        OnBeforePlay();
        _player.Play(DateTime.MinValue);
        _streamParameters = _player.GetStreamInfo();
        _isPlaying.Set();
        StartUpdaterTask();
      } catch {
        // Any failure here is swallowed, so callers learn of it only by seeing that _isPlaying is
        // still clear.
        _isPlaying.Reset();
      }
    }

    protected virtual void OnBeforePlay() {
      // stab
    }

    /// <summary>
    /// A non-null _updatingCts means a loop is already running; Stop clears it so the next Play
    /// starts a new one.
    /// </summary>
    private void StartUpdaterTask() {
      if(_updatingCts != null) {
        return; // уже есть задача обноления параметров потока
      }

      _updatingCts = new CancellationTokenSource();
      CancellationToken token = _updatingCts.Token;
      Task.Factory.StartNew(() => {
        while(!token.IsCancellationRequested) {
        // When the token is cancelled, Wait throws and the loop ends; an exception from
        // UpdateStreamInfo ends it too, and the continuation below then clears _isPlaying.
        TaskHelper.DelayTask(UpdatePeriod, token).Wait(token);
          if(_isPlaying.IsSet) {
            UpdateStreamInfo();
          }
        }
      }, token)
      .ContinueWith(t => _isPlaying.Reset(), TaskContinuationOptions.ExecuteSynchronously);
    }

    /// <summary>
    /// Exceptions other than the NullPlayer case are logged and rethrown to the caller: the updater
    /// loop, the Open continuation or ShowNextFrame.
    /// </summary>
    protected virtual void UpdateStreamInfo() {
      try {
        if(PlayerIsNull()) { // отдельный случай, чтобы не плодить бесполезные исключения
          return;
        }
        // playerInteropLock не нужен - работа с плеером не будет происходить без Start и после Close
        _streamParameters = _player.GetStreamInfo();
      } catch(Exception e) {
        Logger.Debug("UpdateStreamInfo got exception for player {0}. Exception: {1} ", _player.PlayerId, e.Message);
        throw;
      }
    }

    /// <summary>
    /// OnBeforeClose runs on every call. Release waits until the creation task ends, whether it
    /// succeeded, faulted or was cancelled, so it never overlaps GetPlayer or OpenPlayer.
    /// </summary>
    protected virtual void CloseNativePlayer() {
      lock(_lockObject) {
        OnBeforeClose();

        // Null when no creation was started or this source was already closed.
        if(_tokenSourceCreatePlayer == null) {
          return;
        }

        _tokenSourceCreatePlayer.Cancel();
        _tokenSourceCreatePlayer = null;

        Task task = _createPlayerTask;
        task.ContinueWith(t => {
          lock(_lockObject) {
            if(PlayerIsNull()) {
              return;
            }

            try {
              Logger.Debug("CloseNativePlayer releasing {0}", _player.PlayerId);
              NativePlayerManagerSingleton.Instance.ReleasePlayer(_player);
            } catch(Exception e) {
              Logger.Debug("CloseNativePlayer task continuation got exception {0}. Exception: {1}", _player.PlayerId, e.Message);
              throw;
            } finally {
              Logger.Debug("CloseNativePlayer task finished {0}", _player.PlayerId);
              // Runs even when ReleasePlayer throws, so the source never keeps a player it has
              // given back.
              _player = NullPlayer;
            }
          }
        }, TaskContinuationOptions.ExecuteSynchronously);
      }
    }

    protected virtual void OnBeforeClose() {
      // stab
    }
    #endregion

    #region Events

    public event EventHandler PositionChanged;

    protected void RaisePositionChanged() {
      // Copying to a local keeps a handler removed between the check and the call from causing a
      // null call.
      var handler = PositionChanged;
      if(handler != null) handler(this, EventArgs.Empty);
    }

    public event EventHandler MediaEnded;

    protected void RaiseMediaEnded() {
      var handler = MediaEnded;
      if(handler != null) handler(this, EventArgs.Empty);
    }
    #endregion

    #region Commands

    public bool Zoom(Int32 x, Int32 y, Int32 width, Int32 height) {
      ThrowIfDisposed();
      WaitPlayerCreated();
      return _player.Zoom(x, y, width, height);
    }

    public void SaveSnapshot(string directoryPath, string fileName) {
      ThrowIfDisposed();
      WaitPlayerCreated();
      _player.SaveSnapshot(directoryPath, fileName);
    }

    public bool ShowNextFrame(int milliseconds = 0) {
      // Checked before the disposal test, so an out-of-range step returns false even on a disposed
      // source.
      if(!IsInsideWorkingInterval(milliseconds)) {
        return false;
      }

      ThrowIfDisposed();

      WaitPlayerCreated();
      // Clearing the flag stops the updater loop's refreshes; on success one refresh runs here
      // instead.
      _isPlaying.Reset();
      if(_player.ShowNextFrame(milliseconds)) {
        UpdateStreamInfo();
        return true;
      }
      return false;
    }

    public void Pause() {
      ThrowIfDisposed();
      WaitPlayerCreated();

      if(_isPlaying.IsSet) {
        _isPlaying.Reset();
        _player.Pause();
      }
    }

    /// <summary>
    /// The updater is cancelled first, then the player is closed.
    /// </summary>
    protected void Stop() {
      if(_updatingCts != null) {
        _updatingCts.Cancel();
        _updatingCts = null;
      }

      CloseNativePlayer();
    }

    public void Close() {
      Dispose();
    }
    #endregion

    #region Other methods

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public virtual void Dispose() {
      try {
        if(_isDisposed) {
          return;
        }

        _isDisposed = true;

        Stop();
      } catch(Exception e) {
        Logger.Debug("Dispose got exception: {0}", e.Message);
      } finally {
        _windowHandle = IntPtr.Zero;
      }
    }

    protected void ThrowIfDisposed() {
      if(_isDisposed) {
        throw new ObjectDisposedException("Media source");
      }
    }

    protected bool IsInsideWorkingInterval(int shiftMilliseconds = 0) {
      // Adds 450 ms plus the shift, with both bounds inclusive: Position = Start − 400 ms gives
      // Start + 50 ms and is inside, while End − 400 ms gives End + 50 ms and is outside.
      var position = Position.AddMilliseconds(450 + shiftMilliseconds);
      return position >= Start && position <= End;
    }
    #endregion
  }
}
