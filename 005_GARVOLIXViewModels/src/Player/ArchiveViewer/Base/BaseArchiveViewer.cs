/*
 * Base for archive playback viewers that ties together a layout controller, playlist holder,
 * control panel and time panel controller. The constructor wires the layout and control panel
 * events, hands the grid schemes to the control panel and sets a default working interval from
 * today to two days ahead, which also pushes that interval to the control panel and time panel.
 * Drop turns open-channel and open-record commands into playlists for the working interval and
 * places them on the layout, and CanDrop checks single-command drops against a cell. Playback
 * commands go to every attached cell when synchronization is on, otherwise only to attached,
 * selected cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Commands;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Base
{
    public abstract class BaseArchiveViewer : IArchiveViewer,
        IArchiveViewerControlCommands, IPlayerCommands
    {
        #region fields

        /// <summary>
        /// Host whose measure is invalidated on the UI thread after a grid scheme change; it must
        /// be set before the first scheme change.
        /// </summary>
        protected WindowsFormsHost _timepanelContainer;

        protected ILayoutController LayoutController;
        protected IPlaylistHolder PlaylistHolder;
        protected IArchiveViewerControl ArchiveViewerControl;
        protected IControlPanel ControlPanel;
        /// <summary>
        /// Interval used to find or create playlists in Drop; changing it through SetWorkInterval
        /// affects only later drops.
        /// </summary>
        protected ITimeInterval WorkingInterval;
        protected ITimePanelController TimePanelController;

        #endregion fields

        #region ctor

        /// <summary>
        /// All four dependencies must be non-null: events are attached to them here, and
        /// SetWorkInterval at the end already calls ControlPanel and TimePanelController.
        /// </summary>
        protected BaseArchiveViewer(ILayoutController layoutController, IPlaylistHolder playlistHolder, IControlPanel controlPanel, ITimePanelController timePanelController)
        {
            LayoutController = layoutController;
            LayoutController.OnCellFocused += LayoutControllerOnCellFocused;

            PlaylistHolder = playlistHolder;

            ControlPanel = controlPanel;
            ControlPanel.OnSelectedGridSchemeChanged += ControlPanelOnOnSelectedGridSchemeChanged;
            ControlPanel.OnSynchEnabledChanged += ControlPanelOnOnSynchEnabledChanged;
            ControlPanel.GridSchemeCollection = LayoutController.GridSchemes;

            TimePanelController = timePanelController;

            // default workingInterval from today to 2 days from now
            SetWorkInterval(new TimeInterval(DateTime.Today, DateTime.Today.AddDays(2)));
        }

        private void LayoutControllerOnCellFocused(object sender, CellFocusedEventArgs eventArgs)
        {
            // The control panel's speed follows whichever cell gains focus.
            ControlPanel.Speed = eventArgs.Cell.CurrentSpeed;
        }

        private void ControlPanelOnOnSelectedGridSchemeChanged(object sender, System.EventArgs eventArgs)
        {
            // minimize expanded cell in old scheme
            LayoutController.MinimizeExpandedCell();

            // update value of current gridScheme
            LayoutController.ApplyLayout(ControlPanel.SelectedGridScheme);

            // The time panel is told how many cells the new scheme has.
            TimePanelController.SetCellCount(ControlPanel.SelectedGridScheme.CellListLength);

            // We can get any framework element from non-UI thread, even if it was created in UI thread.
            // But modyfiy him we can only from UI thread.
            DispatcherHelper.CheckInvokeOnUI(_timepanelContainer.InvalidateMeasure);
        }

        private void ControlPanelOnOnSynchEnabledChanged(object sender, System.EventArgs eventArgs)
        {
            // The layout controller's sync flag mirrors the control panel's.
            LayoutController.IsSynchEnabled = ControlPanel.SynchEnabled;

            if (ControlPanel.SynchEnabled == true)
            {
                // on synchsync enabled reset speed to 1x
                foreach (var cell in GetTargetCells())
                {
                    // The speed reset is started on each target cell without waiting for it, and
                    // its result is not checked.
                    cell.SetPlaybackSpeedAsync(1, CancellationToken.None);
                }
                ControlPanel.Speed = 1;
            }
        }

        #endregion ctor

        #region IArchiveViewer

        /// <summary>
        /// For a channel, an existing playlist is rewound to its first item. Otherwise a new one is
        /// created, optionally after switching to the single-cell scheme, and placed at cellNumber;
        /// if placing fails, it is removed again.
        /// </summary>
        public virtual void Drop(IEnumerable<IViewerCommand> nodes, int cellNumber = -1, bool setLayoutTo1X = false )
        {
            foreach (var node in nodes)
            {
                OpenChannel openChannel = node as OpenChannel;
                if (openChannel != null)
                {
                    var playlist = PlaylistHolder.GetExistedPlaylist(openChannel.Channel, WorkingInterval);
                    if (playlist == null)
                    {
                        playlist = PlaylistHolder.CreatePlaylist(openChannel.Channel, WorkingInterval);
                        if (playlist != null)
                        {
                            var startLayout = LayoutController.CurrentGridScheme;
                            if(setLayoutTo1X)
                            {
                                var grid1x = LayoutController.GridSchemes.FirstOrDefault(gr => gr.CellListLength == 1);
                                LayoutController.ApplyLayout(grid1x);
                            }
                            if (LayoutController.PlaceOnLayout(playlist, cellNumber))
                            {
                                // startLayout was captured before any single-cell switch, so both
                                // that switch and a scheme change made by PlaceOnLayout update the
                                // control panel's selection.
                                if (!Equals(startLayout, LayoutController.CurrentGridScheme))
                                {
                                    ControlPanel.SelectedGridScheme = LayoutController.CurrentGridScheme;
                                }
                            }
                            else
                            {
                                PlaylistHolder.RemovePlaylist(playlist);
                            }
                        }
                    }
                    else
                    {
                        playlist.GoToFirstPlaylistItem();
                    }
                }

                // A node is tested against both command types, so it is handled by whichever one
                // it matches.
                OpenRecord openRecord = node as OpenRecord;
                if (openRecord != null)
                {
                    var playlist = PlaylistHolder.GetExistedPlaylist(openRecord.Channel, WorkingInterval);
                    // create new playlist
                    if (playlist == null)
                    {
                        playlist = PlaylistHolder.CreatePlaylist(openRecord.Channel, WorkingInterval);
                        if (playlist != null)
                        {
                            var startLayout = LayoutController.CurrentGridScheme;
                            if (LayoutController.PlaceOnLayout(playlist, cellNumber))
                            {
                                if (!Equals(startLayout, LayoutController.CurrentGridScheme))
                                {
                                    ControlPanel.SelectedGridScheme = LayoutController.CurrentGridScheme;
                                }
                            }
                            else
                            {
                                PlaylistHolder.RemovePlaylist(playlist);
                                playlist = null;
                            }
                        }
                    }
                    // Seeks in both new and existing playlists; a new playlist that could not be
                    // placed is removed and not seeked.
                    if (playlist != null)
                    {
                        playlist.SetPlaybackPosition(openRecord.Start, true, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts exactly one open command aimed at a known position. An occupied cell accepts
        /// only its own channel, and an empty cell accepts a channel not yet shown in any cell,
        /// e.g. dropping channel A on an empty cell fails while another cell already plays A.
        /// </summary>
        public bool CanDrop(IEnumerable<IViewerCommand> nodes, int layoutPosition = -1 )
        {
           // The default position of -1 means no target cell, so such calls always return false.
           if (null == nodes || -1 == layoutPosition || 1 != nodes.Count())
            {
                return false;
            }

            var cmd = nodes.FirstOrDefault() as BaseOpenCommand;
            if (null == cmd)
            {
                return false;
            }
            //if item can be dropped into exsistng playlist
            var controller = LayoutController.ViewCellControllers.FirstOrDefault(controller1 => controller1.LayoutPosition == layoutPosition);
            if (null == controller)
            {
                return false;
            }
            if (controller.IsAttached)
            {
                return controller.AttachedPlaylist.Channel.Equals(cmd.Channel);
            }
            else
            {
                var controllerByChannel = LayoutController.ViewCellControllers.FirstOrDefault(controller1 => controller1.IsAttached && controller1.AttachedPlaylist.Channel.Equals(cmd.Channel));
                return null == controllerByChannel;
            }
        }

        /// <summary>
        /// Keeps the viewer, control panel and time panel on the same interval.
        /// </summary>
        public void SetWorkInterval(ITimeInterval workInterval)
        {
            WorkingInterval = workInterval;
            ControlPanel.SetWorkInterval(WorkingInterval);
            TimePanelController.SetWorkingInterval(workInterval);
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// A second attach throws, and the control panel becomes the data context of the attached
        /// control's panel view.
        /// </summary>
        public virtual void AttachToControl(IArchiveViewerControl archiveViewerControl)
        {
            if (ArchiveViewerControl != null)
            {
                throw new InvalidOperationException("ArchiveViewer should be attached to control only once!");
            }
            ArchiveViewerControl = archiveViewerControl;
            ((UserControl)ArchiveViewerControl.ControlPanelView).DataContext = ControlPanel;
        }

        /// <summary>
        /// Closes every cell the layout controller lists, whether or not it holds a playlist.
        /// </summary>
        public void CloseAll()
        {
            if (null != LayoutController.ViewCellControllers)
            {
                foreach (var cell in LayoutController.ViewCellControllers)
                {
                    cell.Close();
                }
            }
        }

        #endregion IArchiveViewer

        #region private methods

        /// <summary>
        /// Lazily evaluated query, so each command sees the cells' current attached and selected
        /// state and the current sync flag.
        /// </summary>
        private IEnumerable<Cell.ICellController> GetTargetCells()
        {
            var activeCells = LayoutController.ViewCellControllers
                .Where(x => x.IsAttached);

            if (ControlPanel.SynchEnabled == true) return activeCells;

            return activeCells.Where(x => x.IsSelected);
        }

        #endregion private methods

        #region IArchiveViewerControlCommands

        public void Pause()
        {
            foreach (var cell in GetTargetCells())
            {
                cell.PauseAsync(CancellationToken.None);
            }
        }

        public void Play()
        {
            foreach (var cell in GetTargetCells())
            {
                cell.PlayAsync(CancellationToken.None);
            }
        }

        /// <summary>
        /// Both speed commands send the control panel's current Speed value; neither one computes a
        /// new speed here.
        /// </summary>
        public void DecreaseSpeed()
        {
            foreach (var cell in GetTargetCells())
            {
                cell.SetPlaybackSpeedAsync(ControlPanel.Speed, CancellationToken.None);
            }
        }

        public void IncreaseSpeed()
        {
            foreach (var cell in GetTargetCells())
            {
                cell.SetPlaybackSpeedAsync(ControlPanel.Speed, CancellationToken.None);
            }
        }

        #endregion IArchiveViewerControlCommands

        #region IPlayerCommands
        public void ShowPreviousFrame()
        {
            foreach (var cell in GetTargetCells())
            {
                // The frame interval is scaled by 1000 before being passed, e.g. a value of 2
                // becomes 2000.
                cell.MoveToPreviousFrameAsync(ControlPanel.FrameIntervalValue * 1000, CancellationToken.None);
            }
        }

        public void ShowNextFrame()
        {
            foreach (var cell in GetTargetCells())
            {
                cell.MoveToNextFrameAsync(ControlPanel.FrameIntervalValue * 1000, CancellationToken.None);
            }
        }

        public void GoToPosition(DateTime positionDateTime)
        {
            foreach (var cell in GetTargetCells())
            {
                // GetTargetCells yields only attached cells, which is what makes AttachedPlaylist
                // usable here; each target cell seeks to the same position.
                cell.AttachedPlaylist.SetPlaybackPosition(positionDateTime, true, false, false);
            }
        }
        #endregion IPlayerCommands
    }
}
