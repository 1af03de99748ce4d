/*
 * Lays out one camera cell in WinForms and carries out what its controller asks through the view
 * interface. The constructor builds the draw view, a status label, and the top and bottom bars
 * taken from the IoC container. It wires mouse handling through every child, and only then hands
 * itself to the controller and calls Initialization. Opening or switching a stream runs a change
 * strategy on a worker task, and the media source it yields is stored under a lock for sound,
 * aspect ratio and snapshots. Methods the controller may call from any thread post their UI work
 * through DispatcherHelper.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.Controls.Surveillance.ChangeStreamStrategy;
using GARVOLIX.Controls.Surveillance.ContextMenus;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.Surveillance.Panels;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.Controls.Surveillance.Base
{
    /// <summary>
    /// A camera cell of a surveillance grid: the picture (drawn by the media source into the draw
    /// view), the top bar (stream information, expand, close) and the bottom bar (stream type,
    /// sound, snapshot, record), shown while the mouse is over the cell, a status line and the
    /// controller's context menu. The controller drives it through ISurveillanceCellView.
    /// </summary>
    public abstract class BaseSurveillanceCellView<TController> : UserControl, ISurveillanceCellView, IBaseView<TController>
        where TController : class, ISurveillanceCellController
    {
        protected readonly IOnlineTopView _onlineTopView;
        protected readonly IOnlineBottomView _onlineBottomView;

        private readonly TController _controller;
        private readonly SurveillancePanelDrawView _drawView;
        private readonly Label _statusLabel;
        private readonly ContextMenuStrip _contextMenuStrip = new ContextMenuStrip();
        /// <summary>
        /// Guards swaps of _mediaSource between the worker task and StopVideo. Other readers copy
        /// the field into a local and use the copy.
        /// </summary>
        private readonly object _sync = new object();
        private IMediaSource _mediaSource;
        /// <summary>
        /// Set while a stream change runs. A newer change replaces it, and only the change that
        /// still owns it clears it.
        /// </summary>
        private ChangeStreamContext _changeStreamContext;
        private IConfigCellVideoVm _configCellVideoVm;
        private bool _isSelected;
        /// <summary>
        /// Where the left button went down, in this cell's coordinates. Null when no left press is
        /// under way.
        /// </summary>
        private Point? _mouseDownPoint;
        private bool _isDragDrop;

        protected BaseSurveillanceCellView(TController controller)
        {
            _controller = controller;
            BackColor = WinformStyleHelper.CellBackground;

            _drawView = new SurveillancePanelDrawView();
            Controls.Add(_drawView);

            _statusLabel = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = WinformStyleHelper.StatusLabelForeColor,
                BackColor = WinformStyleHelper.CellBackground,
                Visible = false
            };
            Controls.Add(_statusLabel);

            _onlineTopView = IoCControls.Instance.Get<IOnlineTopView>();
            _onlineTopView.Controller = controller;
            // The bars are cast to Control, so whatever the container hands out for these
            // interfaces must be a WinForms control.
            var topView = (Control)_onlineTopView;
            topView.Dock = DockStyle.Top;
            Controls.Add(topView);

            _onlineBottomView = IoCControls.Instance.Get<IOnlineBottomView>();
            _onlineBottomView.Controller = controller;
            var bottomView = (Control)_onlineBottomView;
            bottomView.Dock = DockStyle.Bottom;
            Controls.Add(bottomView);

            // Built from the controller's commands now, and rebuilt later by CheckUserRights.
            MenuHelper.Create(_contextMenuStrip, controller.GetCommands(), true);
            ContextMenuStrip = _contextMenuStrip;

            // Runs after all children are added, because it walks only the controls present at
            // this moment. Hover and drag then work over the picture and the bars too.
            SubscribeMouse(this);
            // No cell settings exist yet, so both bars start hidden.
            HidePanels();

            // This runs inside the base constructor. A derived class's constructor body has not
            // yet run when the controller calls back into the view during Initialization.
            controller.SetControllerView(this);
            controller.Initialization();
        }

        #region ISurveillanceCellView

        public TController Controller
        {
            get { return _controller; }
        }

        ISurveillanceCellController ISurveillanceCellView.Controller
        {
            get { return _controller; }
        }

        /// <summary>
        /// True while the left button, pressed on the cell, has moved farther than a click.
        /// </summary>
        public bool IsDragDrop
        {
            get { return _isDragDrop; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                _controller.IsSelected = value;
                // The padding shrinks the area given to docked children by the border width, and
                // Invalidate repaints the cell.
                Padding = value ? new Padding(WinformStyleHelper.SelectedCellBorderWidth) : Padding.Empty;
                Invalidate();
            }
        }

        /// <summary>
        /// True while a change of the stream is under way.
        /// </summary>
        public bool IsChangeStream
        {
            get { return _changeStreamContext != null; }
        }

        public bool IsSoundOn
        {
            get { return _mediaSource != null && _mediaSource.IsSoundEnabled; }
        }

        public int Position
        {
            get { return _controller.Position; }
            set { _controller.Position = value; }
        }

        public void SetOverPanelSettings(IConfigCellVideoVm configCellVideoVm)
        {
            // Stored at once, so IsTopPanelAlwaysShown sees it even before the posted UI work
            // runs.
            _configCellVideoVm = configCellVideoVm;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _onlineTopView.StreamInfoView.SetSettings(configCellVideoVm);
                if (IsTopPanelAlwaysShown)
                {
                    _onlineTopView.ShowControl();
                }
            });
        }

        /// <summary>
        /// Opens the cell's stream into the picture, off the UI thread.
        /// </summary>
        public void StartVideo()
        {
            var handle = _drawView.DrawHandle;
            SetStatus(GARVOLIX.Controls.Resources.UiCoreResource.VideoState_VideoBufferingState_Message);
            // Null because there is no source to start from. The buffering message stays until the
            // change ends: success clears it and failure replaces it with the error message.
            ChangeStream(new NewMediaSourceStrategy(null, _controller, _controller.StreamType, handle));
        }

        public void StopVideo()
        {
            IMediaSource mediaSource;
            lock (_sync)
            {
                mediaSource = _mediaSource;
                _mediaSource = null;
            }
            if (mediaSource != null)
            {
                mediaSource.Close();
            }
        }

        public void RestartVideo()
        {
            StopVideo();
            StartVideo();
        }

        public void SetNewStreamType(MarshalStreamTypes oldStreamType, MarshalStreamTypes newStreamType)
        {
            // The bottom bar shows the new type before the change starts. The current source and
            // both stream types go to the factory, which returns the strategy to run.
            _onlineBottomView.SetStreamTypeName(newStreamType);
            ChangeStream(ChangeStreamStrategyFactory.Create(_controller, _mediaSource, _drawView.DrawHandle, oldStreamType, newStreamType));
        }

        /// <summary>
        /// Shows the message over the picture; an empty message shows the picture again.
        /// </summary>
        public void SetStatus(string message = "")
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _statusLabel.Text = message;
                // An empty message hides the label. A shown label is brought to the front so it
                // covers the picture.
                _statusLabel.Visible = !string.IsNullOrEmpty(message);
                if (_statusLabel.Visible)
                {
                    _statusLabel.BringToFront();
                }
            });
        }

        public void SetAspectRatio(bool isOriginal)
        {
            // Copied once, so a StopVideo on another thread cannot null it between the check and
            // the call.
            var mediaSource = _mediaSource;
            if (mediaSource != null)
            {
                mediaSource.SetAspectRatio(isOriginal);
            }
        }

        public void SetCodec(string codec)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineTopView.StreamInfoView.SetCodec(codec));
        }

        public void SetFps(int fps)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineTopView.StreamInfoView.SetFps(fps));
        }

        public void OpenLocalArchive()
        {
            // The archive lives in the player: it opens on the archive tab filtered to this channel.
            WindowsOpenHelper.Instance.OpenPlayer(true, _controller.Channel, false);
        }

        public void OpenDeviceArchive()
        {
            WindowsOpenHelper.Instance.OpenPlayer(true, _controller.Channel, false);
        }

        /// <summary>
        /// Turns the cell's sound on or off; returns whether it now plays.
        /// </summary>
        public bool SoundSwitchOn(bool isEnable)
        {
            // The bar shows what PlaySound reports, not what was asked for. With no source the
            // result is false and the button shows sound off.
            var result = PlaySound(isEnable);
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineBottomView.SetSoundSwitchOnButton(result));
            return result;
        }

        public bool PlaySound(bool isEnable)
        {
            var mediaSource = _mediaSource;
            if (mediaSource == null)
            {
                return false;
            }
            mediaSource.IsSoundEnabled = isEnable;
            // Read back after setting, so the caller learns whether the source took the change.
            return mediaSource.IsSoundEnabled;
        }

        public void SetPtzMouseControl()
        {
            // Mouse PTZ control gets the controller's PTZ view model only for PTZ channels, and
            // null turns it off.
            _drawView.SetPtzMouseControl(_controller.IsPtz ? _controller.PtzVm : null);
            _drawView.SetPtzPanelVisible(_controller.IsPtz);
        }

        public void SetDeviceName(string name)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineTopView.StreamInfoView.SetDeviceName(name));
        }

        public void SetChannelName(string name)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineTopView.StreamInfoView.SetChannelName(name));
        }

        public void SetChannelAssignedToFolder(bool isAssignedToFolder)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineBottomView.ManualRecordButtonView.SetChannelAssignedToFolder(isAssignedToFolder));
        }

        public void SetRecordStatus(bool isRecord, string toolTip)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineBottomView.ManualRecordButtonView.SetRecordStatus(isRecord, toolTip));
        }

        public void SaveSnapshoot(string path, string saveFileName)
        {
            var mediaSource = _mediaSource;
            if (mediaSource != null)
            {
                // Without a source there is nothing to capture and no file is written.
                mediaSource.SaveSnapshot(path, saveFileName);
            }
        }

        public void ContextMenuStripClose()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _contextMenuStrip.Close());
        }

        /// <summary>
        /// Rebuilds the context menu from the controller's commands, which follow the user's
        /// rights.
        /// </summary>
        public void CheckUserRights()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => MenuHelper.Create(_contextMenuStrip, _controller.GetCommands(), true));
        }

        /// <summary>
        /// Digital zoom by mouse is possible only while the cell shows a picture.
        /// </summary>
        public void ZoomControllerSetEnabled(bool set)
        {
            // With no media source the draw view is enabled whatever set says; set decides only
            // while a source exists. _mediaSource is read when the posted work runs.
            DispatcherHelper.CheckBeginInvokeOnUI(() => _drawView.Enabled = set || _mediaSource == null);
        }

        public void ChangeIconInCell(bool isMinimal)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => _onlineTopView.ChangeButtonIconExpandAndCollapse(isMinimal));
        }

        /// <summary>
        /// Called before the cell leaves its grid: stops the picture and any stream change.
        /// </summary>
        public void Predispose()
        {
            // The running change is disposed before the picture is stopped. Dispose calls this
            // again, and StopVideo then finds no source.
            var context = _changeStreamContext;
            if (context != null)
            {
                context.Dispose();
            }
            StopVideo();
        }

        #endregion

        private bool IsTopPanelAlwaysShown
        {
            // False until SetOverPanelSettings has supplied settings.
            get { return _configCellVideoVm != null && _configCellVideoVm.IsAllwaysTopPanel; }
        }

        /// <summary>
        /// Runs the stream change off the UI thread; the source it ends with becomes the cell's.
        /// </summary>
        private void ChangeStream(IChangeStreamStrategy strategy)
        {
            var context = new ChangeStreamContext(strategy);
            // Set before the task starts, so IsChangeStream is true at once.
            _changeStreamContext = context;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // A null result leaves the previous source and the status as they were.
                    var mediaSource = context.Start();
                    if (mediaSource != null)
                    {
                        lock (_sync)
                        {
                            _mediaSource = mediaSource;
                        }
                        SetStatus();
                    }
                }
                catch (Exception e)
                {
                    // Only the message is logged, and the cell then shows the error text instead
                    // of the picture.
                    Logger.Error(e.Message);
                    SetStatus(GARVOLIX.Controls.Resources.UiCoreResource.VideoState_VideoErrorState_Message);
                }
                finally
                {
                    // Cleared only if no newer change took over. Example: change A starts, change
                    // B starts, then A ends; the field holds B, so IsChangeStream stays true for
                    // B.
                    if (_changeStreamContext == context)
                    {
                        _changeStreamContext = null;
                    }
                }
            });
        }

        private void SubscribeMouse(Control control)
        {
            control.MouseEnter += Cell_MouseEnter;
            control.MouseLeave += Cell_MouseLeave;
            control.MouseDown += Cell_MouseDown;
            control.MouseMove += Cell_MouseMove;
            control.MouseUp += Cell_MouseUp;
            foreach (Control child in control.Controls)
            {
                SubscribeMouse(child);
            }
        }

        private void Cell_MouseEnter(object sender, EventArgs e)
        {
            _onlineTopView.ShowControl();
            _onlineBottomView.ShowControl();
        }

        private void Cell_MouseLeave(object sender, EventArgs e)
        {
            // Moving between the cell and its children also raises MouseLeave, so the bars hide
            // only when the pointer is really outside. MousePosition is in screen coordinates, and
            // PointToClient turns it into this cell's.
            if (!ClientRectangle.Contains(PointToClient(MousePosition)))
            {
                HidePanels();
            }
        }

        private void HidePanels()
        {
            if (!IsTopPanelAlwaysShown)
            {
                _onlineTopView.HideControl();
            }
            _onlineBottomView.HideControl();
        }

        private void Cell_MouseDown(object sender, MouseEventArgs e)
        {
            // The cell's own coordinates are used instead of e.Location, which is relative to
            // whichever child raised the event.
            _mouseDownPoint = e.Button == MouseButtons.Left ? PointToClient(MousePosition) : (Point?)null;
            _isDragDrop = false;
        }

        private void Cell_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDownPoint.HasValue && e.Button == MouseButtons.Left)
            {
                var point = PointToClient(MousePosition);
                var dragSize = SystemInformation.DragSize;
                // Moving more than half the system drag size on either axis counts as a drag. If
                // DragSize were 4×4, moving 3 pixels sideways sets it, and moving back within 2
                // clears it again, since every move recomputes it.
                _isDragDrop = Math.Abs(point.X - _mouseDownPoint.Value.X) > dragSize.Width / 2 ||
                              Math.Abs(point.Y - _mouseDownPoint.Value.Y) > dragSize.Height / 2;
            }
        }

        private void Cell_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDownPoint = null;
            _isDragDrop = false;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // SizeChanged can arrive before the constructor has created the bars.
            if (_onlineTopView != null)
            {
                _onlineTopView.SetWidth(Width);
                _onlineBottomView.SetWidth(Width);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only when disposing: stops the stream and any change, then disposes the context
                // menu created here.
                Predispose();
                _contextMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
