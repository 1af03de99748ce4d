/*
 * Runs one archive-viewer cell: it attaches a playlist, asks it for the current media source,
 * creates or swaps a native player that fits that source, and plays it while mirroring status,
 * time and sound state into the cell view. Control starts at AttachPlaylist, goes through
 * PlayAsyncInternal and OpenAsync to the player, and comes back through player and playlist events
 * that advance, reopen or seek. The player, the playlist, the per-attach cancellation token and
 * the paused and frame-mode flags are shared by all these paths. SetControllerView must run before
 * a playlist is attached, since most paths use the view without a null check. Context-menu
 * commands are built and handled here as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.ViewModels.DownloadArchive.Fast;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Player;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.FakeSource;
using GARVOLIX.Utils;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Cell
{
    public class CellController : ICellController, IPlayer, IBaseController, IMenuCommands, ICommandHandler, ISnapshotController
    {
        /// <summary>
        /// Due time in milliseconds for the one-shot bad-file timer; it is passed to Timer.Change
        /// with an infinite period, so each arming fires at most once.
        /// </summary>
        private const int BadFileTimeout = 5000;

        private ICellView _cellView;
        private INativePlayer _player;
        private IPlaylist _playlist;

        private readonly CommandList _commandList;
        /// <summary>
        /// Consulted by CanExecute and BeforeExecute; when it has no answer for a command, both
        /// default to true.
        /// </summary>
        private readonly CommandDispatcher _dispatcher = new CommandDispatcher();

        private bool _keepAspectRatio;
        private bool _isSoundSwitchOn;
        /// <summary>
        /// Set by frame stepping and cleared only by PlayAsyncInternal; while set, reopen and seek
        /// paths do not resume playback.
        /// </summary>
        private bool _inFrameMode;
        /// <summary>
        /// Set only by the public PauseAsync, never by PauseAsyncInternal, so automatic pauses
        /// during file changes do not leave the cell paused.
        /// </summary>
        private bool _isPaused;
        private bool _isSelected;

        /// <summary>
        /// A new source is made on each attach and cancelled on detach, which stops continuations
        /// still pending from the previous playlist.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Copy of the current source's token; after detach it still holds the cancelled token.
        /// </summary>
        private CancellationToken _cancellationToken;

        private readonly CellSnapshotHelper _cellSnapshotHelper;

        private readonly Timer _badFileTimer;
        private bool _badFileTimeoutEnabled;

        /// <summary>
        /// The seek currently in flight; SetPlaybackPositionAsync refuses to start another until it
        /// completes.
        /// </summary>
        private Task<bool> _positionTask;

        private readonly Lazy<ILayoutController> _layoutController = new Lazy<ILayoutController>(() => IoCServiceViewModels.Instance.Get<ILayoutController>());

        public CellController(int layoutPostion)
        {
            LayoutPosition = layoutPostion;
            _cellSnapshotHelper = new CellSnapshotHelper(this);
            _commandList = new CommandList(this);
            // The timer is created disarmed; StartBadFileTimeout arms it.
            _badFileTimer = new Timer(BadFileTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        #region Timeout Handling

        /// <summary>
        /// Enables the timeout and arms it; RestartBadFileTimeout only rearms while enabled, so
        /// position changes extend the deadline only during active playback.
        /// </summary>
        private void StartBadFileTimeout()
        {
            _badFileTimeoutEnabled = true;
            RestartBadFileTimeout();
        }

        private void RestartBadFileTimeout()
        {
            if (_badFileTimeoutEnabled)
            {
                _badFileTimer.Change(BadFileTimeout, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Disables the timeout as well as disarming it, so later position changes cannot rearm it
        /// until playback starts again.
        /// </summary>
        private void StopBadFileTimeout()
        {
            _badFileTimeoutEnabled = false;
            _badFileTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread when no position change arrived within the timeout after
        /// playback started, and skips to the next playlist element.
        /// </summary>
        private void BadFileTimerCallback(object state)
        {
            if(_badFileTimeoutEnabled && _playlist != null)
            {
                _playlist.MoveToNextElement();
            }
        }

        #endregion

        #region Opening 

        /// <summary>
        /// Shared failure path for a missing source, a failed open or a failed play: marks the cell
        /// as errored and moves the playlist on.
        /// </summary>
        private void OnErrorAction()
        {
            if(_cellView != null)
            {
                _cellView.SetCellStatus(CellStatus.Error);
            }
            
            if (_playlist != null)
            {
                _playlist.MoveToNextElement();
            }
        }

        /// <summary>
        /// Stops the timer first so that a slow open is not counted against the file.
        /// </summary>
        private Task<bool> OpenAsync(CancellationToken token, bool forceReopen = false)
        {
            StopBadFileTimeout();
            // The callback shows the target time and a buffering status while the playlist fetches
            // the source.
            var getSourceTask = _playlist.GetSourceAsync(token, () =>
                                                                    {
                                                                        _cellView.SetCellDateTime(_playlist.PlaybackPosition);
                                                                        _cellView.SetCellStatus(CellStatus.Buffering);
                                                                    }, forceReopen);

            // Runs only when the source fetch completed normally. A null source passes through
            // untouched, and a player that cannot handle the new source is disposed so that a
            // fitting one is created.
            var openTask = getSourceTask
                .ContinueWith(
                    sourceTask =>
                    {
                        _cellView.SetCellStatus(CellStatus.None);

                        var sourceToPlay = sourceTask.Result;
                        if(sourceToPlay == null)
                        {
                            return sourceToPlay;
                        }

                        if(_player != null && !_player.CompatibleWithSource(sourceToPlay))
                        {
                            DisposePlayer();
                        }

                        if(_player == null)
                        {
                            CreatePlayer(sourceToPlay);
                        }

                        return sourceToPlay;
                    },
                    token,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.Current)
                .ContinueWith(
                    t =>
                    {
                        if(t.Result != null)
                        {
                            if(t.Result is FakeMediaSource)
                            {
                                _cellView.SetCellStatus(CellStatus.FileNotFound);
                            }
                            else
                            {
                                _cellView.SetCellStatus(CellStatus.Playing);
                            }

                            var opened = _player.OpenAsync(t.Result, token, forceReopen).Result;
                            if(!opened)
                            {
                                OnErrorAction();
                            }

                            return opened;
                        }
                        else
                        {
                            OnErrorAction();
                            return false;
                        }
                    },
                    token,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.Current);

            // If the fetch faults, both continuations above are skipped and end cancelled rather
            // than faulted, so this handler is the one that reports it.
            getSourceTask.ContinueWith(
                task =>
                {
                    OnErrorAction();
                },
                TaskContinuationOptions.OnlyOnFaulted);

            openTask.ContinueWith(
                task =>
                {
                    OnErrorAction();
                },
                TaskContinuationOptions.OnlyOnFaulted);

            return openTask;
        }

        #endregion

        #region Player Handling

        /// <summary>
        /// The factory picks the player type from the source. The view receives it as a WinForms
        /// control, and the cast gives null if the player is not one.
        /// </summary>
        private void CreatePlayer(IMediaSource sourceToPlay)
        {
            _player = IoCServiceViewModels.Instance.Get<IPlayerFactory>().CreatePlayerForMediaSource(sourceToPlay);
            _player.PositionChanged += _player_PositionChanged;
            _player.MediaEnded += _player_MediaEnded;
            _cellView.SetPlayerControl(_player as System.Windows.Forms.Control);
        }

        /// <summary>
        /// Handlers are removed before Dispose so that a late event cannot reach this controller
        /// after the player is gone.
        /// </summary>
        private void DisposePlayer()
        {
            if (_player != null)
            {
                _player.PositionChanged -= _player_PositionChanged;
                _player.MediaEnded -= _player_MediaEnded;
                _player.Dispose();
                _player = null;
            }
        }

        private void _player_MediaEnded(object sender, System.EventArgs e)
        {
           _playlist.MoveToNextElement();
        }

        /// <summary>
        /// Pushes the player's clock into the playlist with all three flags false, then updates the
        /// cell's time label.
        /// </summary>
        private void _player_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            _playlist.SetPlaybackPosition(e.NewPosition, false, false, false);
            _cellView.SetCellDateTime(e.NewPosition);
        }

        #endregion

        #region Playlist Handling

        /// <summary>
        /// Dispatches playlist moves. Any real move rearms the bad-file timer if it is enabled. The
        /// end of the playlist only pauses, using no token so the pause still runs. A file change
        /// or forced reopen pauses first, then either plays or just opens, depending on the mode
        /// flags. For example, if the user paused and the playlist then moves to the next file,
        /// only OpenAsync runs and the cell stays paused. A move within the same file is applied
        /// only when it comes from an external source.
        /// </summary>
        private void PlaylistOnPositionChanged(object sender, PositionChangedEventArgs positionChangedEventArgs)
        {
            if(positionChangedEventArgs.NewPosition != positionChangedEventArgs.PreviousPosition)
            {
                RestartBadFileTimeout();
            }

            if(positionChangedEventArgs.PlaylistFinished)
            {
                PauseAsyncInternal(CancellationToken.None);
            }
            else if(positionChangedEventArgs.FileChanged || positionChangedEventArgs.ForceReopenSource)
            {
                // The continuation is tied only to the token, so it runs whether the pause
                // returned true or false, including when there is no player.
                PauseAsyncInternal(_cancellationToken).ContinueWith(
                    t =>
                    {
                        if(!_inFrameMode && !_isPaused)
                        {
                            PlayAsyncInternal(_cancellationToken, positionChangedEventArgs.ForceReopenSource);
                        }
                        else
                            OpenAsync(_cancellationToken, positionChangedEventArgs.ForceReopenSource);
                    }, _cancellationToken);
            }
            else
            {
                if(positionChangedEventArgs.ExternalSource)
                {
                    SetPlaybackPositionAsync(positionChangedEventArgs.NewPosition, _cancellationToken);
                }
            }
        }

        #endregion

        #region Context menu commands processing

        /// <summary>
        /// Does nothing if the mode is unchanged. Otherwise it updates the view and toggles the
        /// menu: choosing original toggles this command's checkbox and sets the fill-cell checkbox
        /// to the opposite state, and choosing fill-cell does the reverse.
        /// </summary>
        private void SetAspectRatio(ICommand command, bool isOriginal)
        {
            if(_keepAspectRatio == isOriginal) return;

            _keepAspectRatio = isOriginal;
            _cellView.SetCellAspectRatio(isOriginal);

            var originalId = isOriginal ? SurveillanceCellCommands.AspectRatioAllCell : SurveillanceCellCommands.AspectRatioOriginal;
            ResetStateDepencyMenuCommand(command, originalId);
        }

        private void SwitchSoundName(ICommand command)
        {
            var nameState = command.State as NameCommandState;
            if (nameState != null)
            {
                nameState.Name = GetSwitchSoundName(_isSoundSwitchOn);
            }
        }

        /// <summary>
        /// Asks the player for the opposite sound state with no cancellation. The continuation,
        /// which is cancelled by detach, then flips the local flag and relabels the menu item
        /// whatever the switch returned.
        /// </summary>
        private void SoundSwitchOn(ICommand command)
        {
            if (_player != null)
            {
                _player.SwitchSoundAsync(!_isSoundSwitchOn, CancellationToken.None).ContinueWith(
                    sourceTask =>
                                        {
                                            SwitchSound(!_isSoundSwitchOn);
                                            SwitchSoundName(command);
                                        }, _cancellationToken);
            }
        }
        #endregion

        #region Additional menu commands processing

        /// <summary>
        /// Toggles the command's own checkbox and forces the partner command to the opposite value;
        /// Guid.Empty means there is no partner.
        /// </summary>
        private void ResetStateDepencyMenuCommand(ICommand command, Guid depencyCommandId)
        {
            var state = command.State as CheckboxCommandState;
            if (state != null)
            {
                state.IsChecked = !state.IsChecked;
                if (depencyCommandId == Guid.Empty) return;
                var depencyCommand = _commandList.Get(depencyCommandId);
                var depencyState = depencyCommand.State as CheckboxCommandState;
                if (depencyState != null)
                {
                    depencyState.IsChecked = !state.IsChecked;
                }
            }
        }

        private void CloseAll()
        {
            if(_layoutController != null)
            {
                _layoutController.Value.CloseAll();
            }
        }
        
        #endregion

        /// <summary>
        /// Exports from the attached playlist's channel at its current time, so it needs a
        /// playlist.
        /// </summary>
        private void FastExport()
        {
            IoCServiceViewModels.Instance.Get<IDownloadFastManager>().Run(true, _playlist.Channel, _playlist.PlaybackPosition, null);
        }

        /// <summary>
        /// When sound is on the item offers Mute, and when it is off it offers Unmute.
        /// </summary>
        private string GetSwitchSoundName(bool isEnable)
        {
            return isEnable ? Resources.BaseSurveillanceCellController_MuteSoundCommand : Resources.BaseSurveillanceCellController_UnmuteSoundCommand;
        }

        #region ICellController Members

        public event EventHandler OnSelectCell;

        public int LayoutPosition { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // The view is refreshed on every set, so a view must already exist.
                _isSelected = value;
                _cellView.UpdateCellFocus();
            }
        }

        public bool IsAttached
        {
            get
            {
                // Uses the same lock as attach and detach, so it cannot see a half-finished swap.
                lock (this)
                {
                    return _playlist != null;
                }
            }
        }
        
        #region Attach playlist

        /// <summary>
        /// Runs under the lock; DetachPlaylist takes the same lock again, which Monitor allows on
        /// the same thread.
        /// </summary>
        public void AttachPlaylist(IPlaylist playlist)
        {
            lock(this)
            {
                if (_playlist != null)
                {
                    DetachPlaylist();
                }

                _layoutController.Value.UnsubscribeEmptyCellEvents(this);

                // A fresh token is made so that the previous playlist's cancelled continuations
                // stay cancelled.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource.Token;

                _playlist = playlist;
                // The handler is subscribed before OnAttachToCell, so position changes raised
                // while attaching are not lost.
                _playlist.PositionChanged += PlaylistOnPositionChanged;
                _playlist.OnAttachToCell(this);

                _cellView.SetCellName(_playlist.Name);

                // Playback is started without waiting for it; failures are handled inside the
                // chain.
                PlayAsyncInternal(_cancellationToken);

                SelectCell();
            }
        }

        public IPlaylist AttachedPlaylist
        {
            get
            {
                return _playlist;
            }
        }

        #endregion

        #region Detach playlist

        /// <summary>
        /// Order matters: the timer is stopped, pending work is cancelled, and the seek guard is
        /// cleared so that a later seek is not refused.
        /// </summary>
        private void DetachPlaylist()
        {
            lock(this)
            {
                StopBadFileTimeout();

                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                    _cancellationTokenSource = null;
                }

                _positionTask = null;

                if (_cellView != null)
                {
                    _layoutController.Value.SubscribeEmptyCellEvents(this);

                    _cellView.SetCellName(string.Empty);
                    IsSelected = false;
                    SwitchSound(false);
                    DisposePlayer();
                    // _player is null here after disposal, so the view's player control is
                    // cleared.
                    _cellView.SetPlayerControl(_player as System.Windows.Forms.Control);
                    ResetContextMenu();
                }

                if (_playlist != null)
                {
                    _playlist.PositionChanged -= PlaylistOnPositionChanged;
                    _playlist.OnDetachFromCell(this);
                    _playlist = null;
                }

                // Stopped a second time so that the cell leaves with the timer disarmed, whatever
                // ran during the steps above.
                StopBadFileTimeout();
            }
        }

        #endregion

        private void SwitchSound(bool isEnabled)
        {
            _isSoundSwitchOn = isEnabled;
            if (_cellView != null)
            {
                _cellView.SetSoundSwitch(_isSoundSwitchOn);
            }
        }

        /// <summary>
        /// Returns the menu and view to fill-cell aspect and refreshes the sound label.
        /// SetAspectRatio does nothing if fill-cell is already active.
        /// </summary>
        private void ResetContextMenu()
        {
            var command = _commandList.Get(SurveillanceCellCommands.AspectRatioAllCell);
            if (command != null)
            {
                SetAspectRatio(command, false);
            }

            command = _commandList.Get(SurveillanceCellCommands.SoundSwitchOn);
            if (command != null)
            {
                SwitchSoundName(command);
            }
        }

        public ICellView GetControllerView()
        {
            return _cellView;
        }

        /// <summary>
        /// Sets selection before raising OnSelectCell, so handlers see the cell as selected.
        /// </summary>
        public void SelectCell()
        {
            IsSelected = true;
            if (OnSelectCell != null)
            {
                OnSelectCell(this, System.EventArgs.Empty);
            }
        }

        public bool IsExpanded { get; private set; }

        /// <summary>
        /// The layout controller does the expand or collapse; this flag only records the toggle and
        /// drives the button style.
        /// </summary>
        public void Expand()
        {
            if (_layoutController != null)
            {
                _layoutController.Value.ExpandCell(this);
                IsExpanded = !IsExpanded;
                
                if (_cellView != null)
                {
                    _cellView.UpdateExpandButtonStyle();
                }
            }
        }

        public event EventHandler OnClose;

        /// <summary>
        /// Detaches first, then collapses an expanded cell by toggling Expand back, then notifies
        /// listeners.
        /// </summary>
        public void Close()
        {
            DetachPlaylist();
            if (IsExpanded)
            {
                Expand();
            }

            if (OnClose != null)
            {
                OnClose(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reloads the snapshot settings and gives up when no folder is set. The file-name format
        /// is built from the attached channel, so a playlist must be attached.
        /// </summary>
        public void Snapshot()
        {
            ClientParameters.FillSnapShotSettings();
            var snapshotFolderPath = ClientParameters.SnapShotFolder;

            if(string.IsNullOrEmpty(snapshotFolderPath))
            {
                return;
            }

            var nameFormat = DeviceChannelNameHelper.GetChannelName(AttachedPlaylist.Channel, "{0}_{1}");
            _cellSnapshotHelper.Execute(snapshotFolderPath, nameFormat,
                                        ClientParameters.SnapShotSecInterval,
                                        ClientParameters.SnapShotCount);
        }

        public double CurrentSpeed
        {
            get
            {
                // Reports normal speed (1) when no player exists.
                return _player != null ? _player.Speed : 1;
            }
        }

        /// <summary>
        /// The data is fetched under the List&lt;NodeViewData&gt; type key but is expected to be a
        /// NodeDataContainer that wraps the list. Each node becomes a viewer command dropped at
        /// this cell's layout position.
        /// </summary>
        public void DropChannels(System.Windows.Forms.IDataObject data)
        {
            if(data == null) return;

            var dataContainer = data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;
            if (dataContainer == null) return;

            var dragElements = dataContainer.Data as List<NodeViewData>;
            if (dragElements == null) return;

            var viewer = IoCServiceViewModels.Instance.Get<IArchiveViewer>();
            if (viewer != null)
            {
                viewer.Drop(dragElements.Select(x => x.ToViewerCommand()), LayoutPosition, false);
            }
        }

        /// <summary>
        /// Follows the same unwrapping as DropChannels and answers false at the first missing
        /// piece.
        /// </summary>
        public bool CanDrop(System.Windows.Forms.IDataObject data)
        {
            if (data == null) return false;
            
            var dataContainer = data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;
            if (dataContainer == null) return false;

            var dragElements = dataContainer.Data as List<NodeViewData>;
            var viewer = IoCServiceViewModels.Instance.Get<IArchiveViewer>();
            if (viewer == null || dragElements == null) return false;

            return viewer.CanDrop(dragElements.Select(x => x.ToViewerCommand()), LayoutPosition);
        }

        /// <summary>
        /// DetachPlaylist disposes the player only when a view exists, so the player is disposed
        /// again here to cover the no-view case.
        /// </summary>
        public void Dispose()
        {
            DetachPlaylist();
            DisposePlayer();
        }

        #endregion

        #region IPlayer Members

        /// <summary>
        /// Clears both mode flags first, so later file changes resume playback. The captured opened
        /// flag separates an open failure, already reported by OpenAsync, from a play failure that
        /// still needs reporting.
        /// </summary>
        private Task<bool> PlayAsyncInternal(CancellationToken token, bool forceReopen = false)
        {
            _inFrameMode = false;
            _isPaused = false;
            var opened = false;

            return OpenAsync(token, forceReopen)
                .ContinueWith(
                    task =>
                    {
                        opened = task.Result;
                        if(task.Result)
                        {
                            // Blocks inside the continuation until the player reports whether play
                            // started.
                            return _player.PlayAsync(token).Result;
                        }

                        // A failed open has already been reported by OpenAsync.
                        return false;
                    },
                    token,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.Current)
                .ContinueWith(task =>
                                  {
                                      if(task.Result)
                                      {
                                          // The bad-file watch starts only once playback is
                                          // confirmed, and the aspect mode is applied again to the
                                          // player that may be new.
                                          StartBadFileTimeout();
                                          _cellView.SetCellAspectRatio(_keepAspectRatio);
                                          return true;
                                      }
                                      else
                                      {
                                          // Only a failed play is reported here. A failed open
                                          // was reported by OpenAsync.
                                          if(opened)
                                          {
                                              OnErrorAction();
                                          }
                                          return false;
                                      }
                                      
                                  },
                              token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current);
        }

        public Task<bool> PlayAsync(CancellationToken token)
        {
            return PlayAsyncInternal(token);
        }

        public Task<bool> PauseAsync(CancellationToken token)
        {
            _isPaused = true;
            return PauseAsyncInternal(token);
        }

        /// <summary>
        /// Returns a completed false task when there is no player. Otherwise it stops the timer,
        /// since a paused player produces no position changes.
        /// </summary>
        private Task<bool> PauseAsyncInternal(CancellationToken token)
        {
            if (_player == null)
            {
                return TaskHelper.InTask(false);
            }

            StopBadFileTimeout();
            return _player.PauseAsync(token);
        }
                
        /// <summary>
        /// Enters frame mode. If the player cannot step back, it falls back to a seek that many
        /// milliseconds before the playlist time; for example, 40 ms from 12:00:00.000 seeks to
        /// 11:59:59.960. The result is true once the step or the seek attempt has run.
        /// </summary>
        public Task<bool> MoveToPreviousFrameAsync(int milliseconds, CancellationToken token)
        {
            if (_player == null)
            {
                return TaskHelper.InTask(false);
            }

            _inFrameMode = true;
            StopBadFileTimeout();

            return _player.MoveToPreviousFrameAsync(milliseconds, token).ContinueWith(
                t =>
                {
                    if(!t.Result)
                    {
                        SetPlaybackPositionAsync(_playlist.PlaybackPosition.AddMilliseconds(-milliseconds),
                                                 CancellationToken.None);
                    }

                    return true;
                }, token);
        }

        public Task<bool> MoveToNextFrameAsync(int milliseconds, CancellationToken token)
        {
            if (_player == null)
            {
                return TaskHelper.InTask(false);
            }

            _inFrameMode = true;
            StopBadFileTimeout();

            // If the player steps, the result is true. If it cannot, a zero step advances the
            // playlist, and any other step blocks on a forward seek of that size.
            return _player.MoveToNextFrameAsync(milliseconds, token)
                .ContinueWith(
                    t => t.Result ?
                    true :
                    milliseconds == 0 ? 
                        _playlist.MoveToNextElement() : 
                        SetPlaybackPositionAsync(_playlist.PlaybackPosition.AddMilliseconds(milliseconds), CancellationToken.None).Result, token
                    );
        }

        /// <summary>
        /// Refuses rather than queues: with no player, or while a previous seek is still running,
        /// it returns false at once.
        /// </summary>
        public Task<bool> SetPlaybackPositionAsync(DateTime position, CancellationToken token)
        {
            if(_player == null)
            {
                return TaskHelper.InTask(false);
            }

            if(_positionTask != null && !_positionTask.IsCompleted)
            {
                return TaskHelper.InTask(false);
            }

            // Pauses, seeks the player, and resumes only if the cell is neither paused nor
            // frame-stepping. A failed pause ends the task with false.
            _positionTask = PauseAsyncInternal(token)
                .ContinueWith(t =>
                                  {
                                      try
                                      {
                                          if(!t.Result)
                                          {
                                              return false;
                                          }

                                          if(_player.SetPlaybackPositionAsync(position, token).Result)
                                          {
                                              if (!_isPaused && !_inFrameMode)
                                              {
                                                  PlayAsyncInternal(token);
                                              }

                                              return true;
                                          }
                                      }
                                      catch(AggregateException ae)
                                      {
                                          // If the player was disposed during the seek, the
                                          // position is handed to the playlist with its second
                                          // flag set and playback is restarted. Other aggregate
                                          // failures fall through below.
                                          if(ae.InnerExceptions.Any(e => e is ObjectDisposedException))
                                          {
                                              _playlist.SetPlaybackPosition(position, false, true, false);
                                              PlayAsyncInternal(token);
                                              return true;
                                          }
                                      }

                                      // A seek the player refused, or another caught failure,
                                      // records the position in the playlist with the last flag
                                      // set and still reports true.
                                      _playlist.SetPlaybackPosition(position, false, false, true);
                                      return true;
                                  }, token);

            return _positionTask;
        }

        public Task<bool> SetPlaybackSpeedAsync(double speed, CancellationToken token)
        {
            return _player == null ? TaskHelper.InTask(false) : _player.SetPlaybackSpeedAsync(speed, token);
        }

        #endregion

        #region IBaseController

        /// <summary>
        /// Only the first view is kept and later calls are ignored; a view that is not an ICellView
        /// throws on the cast.
        /// </summary>
        public void SetControllerView(IView view)
        {
            if (_cellView == null)
            {
                _cellView = (ICellView)view;
            }
        }
        #endregion

        #region MenuCommands

        #region ICommandHandle members

        public bool CanExecute(ICommand command)
        {
            // Closing commands depend only on the user's surveillance-edit permission.
            if(command.Id == SurveillanceCellCommands.Close || command.Id == SurveillanceCommands.CloseAll)
                return UserSecurityOperationsHelper.IsSurveillanceEditAvailable;

            bool result;
            if(!_dispatcher.TryCanExecute(command, out result)) return true;
            return result;
        }

        public bool BeforeExecute(ICommand command)
        {
            // A command that cannot execute is stopped before the dispatcher is asked.
            if (!CanExecute(command)) return false;
            bool result;
            if (!_dispatcher.TryBeforeExecute(command, out result)) return true;
            return result;
        }

        /// <summary>
        /// Dispatches on command Id; any other Id is ignored.
        /// </summary>
        public void Execute(ICommand command)
        {
            if(command.Id == SurveillanceCellCommands.FastExport)
            {
                FastExport();
            }
            else if (command.Id == SurveillanceCellCommands.AspectRatioOriginal)
            {
                SetAspectRatio(command, true);
            }
            else if (command.Id == SurveillanceCellCommands.AspectRatioAllCell)
            {
                SetAspectRatio(command, false);
            }
            else if (command.Id == SurveillanceCellCommands.SoundSwitchOn)
            {
                SoundSwitchOn(command);
            }
            else if (command.Id == SurveillanceCellCommands.Close)
            {
                Close();
            }
            else if (command.Id == SurveillanceCommands.CloseAll)
            {
                CloseAll();
            }
        }

        public void Update(ICommand command)
        {
        }

        #endregion

        public List<ICommand> GetCommands()
        {
            // Checkbox states and the sound label are seeded from the current flags, so the menu
            // matches the cell's state when it is built.
            _commandList.Add(SurveillanceCellCommands.FastExport);

            var aspectRatioCommand = _commandList.Add(SurveillanceCellCommands.AspectRatio);
            aspectRatioCommand.ChildCommands.AddCheckbox(SurveillanceCellCommands.AspectRatioOriginal, new CheckboxCommandState(_keepAspectRatio));
            aspectRatioCommand.ChildCommands.AddCheckbox(SurveillanceCellCommands.AspectRatioAllCell, new CheckboxCommandState(!_keepAspectRatio));
            
            var name = GetSwitchSoundName(_isSoundSwitchOn);
            _commandList.AddName(SurveillanceCellCommands.SoundSwitchOn, new NameCommandState(name));

            _commandList.Add(SurveillanceCellCommands.Close);
            _commandList.Add(SurveillanceCommands.CloseAll);

            return _commandList;
        }

        #endregion

        #region ISnapshotController

        /// <summary>
        /// The snapshot is requested without waiting and uses the cell's token; the label is shown
        /// at once, whatever the outcome.
        /// </summary>
        public void SaveSnapshoot(string path, string saveFileName)
        {
            if(_player != null)
            {
                _player.SaveSnapshotAsync(path, saveFileName, _cancellationToken);
                _cellView.ShowSnapshotLabel();
            }
        }
        #endregion
    }
}
