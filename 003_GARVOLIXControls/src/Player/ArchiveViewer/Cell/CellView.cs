/*
 * A WinForms control for one cell of an archive playback grid. It hosts a player control handed in
 * through SetPlayerControl, shows a status message when no video is playing, shows a hover-only
 * top panel with expand and close buttons, and keeps a bottom bar with cell number, name, date and
 * time. Clicks, double-clicks, right-clicks and drag-drop on the cell and its children go to the
 * ICellController; mouse move and down also go to the hosted player when it is a BasePlayer. Most
 * ICellView setters marshal their work to the UI thread through
 * DispatcherHelper.CheckBeginInvokeOnUI. The constructor order matters: the designer layout must
 * exist before the sound, status and top panels are built, and RestoreDefaults needs the status
 * panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Surveillance.ContextMenus;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.Surveillance.Panels;
using GARVOLIX.MediaSource;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using Size = System.Drawing.Size;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Cell
{
	public class CellView : BasePlayerView<ICellController>, ICellView
	{
		private readonly ContextMenuStrip _contextMenuStrip = new ContextMenuStrip();
		/// <summary>
		/// Last status given to SetCellStatus. A repeated call with the same status returns at
		/// once.
		/// </summary>
		private CellStatus _cellStatus;
		private Button _expandButton;
		private Button _closeButton;
		/// <summary>
		/// Player control currently inside playerPanel, or null. Mouse move and down are forwarded
		/// to it only when it is a BasePlayer.
		/// </summary>
		private Control _nativePlayer;
		private Panel _cellStatusPanel;
		private Label _cellStatusLabel;
		private ToolTip _cellNameToolTip;
		/// <summary>
		/// The full, untruncated name. CheckCellNameLength shortens a copy of it again after each
		/// resize, and the tooltip shows it whole.
		/// </summary>
		private string _cellName;
		private readonly ISoundPanel _soundPanel;
		private readonly AutoHideLabel _snapshotLabel;
		private readonly Bitmap _maximizeIcon = GARVOLIX.Controls.Resources.UiCoreResource.RollCell;
		private readonly Bitmap _normalizeIcon = GARVOLIX.Controls.Resources.UiCoreResource.RollCell2;
		private const int PaddingWidth = 2;
		/// <summary>
		/// MouseEnter count minus MouseLeave count across the cell and every subscribed child. The
		/// top panel hides only when this drops to zero, and it is clamped so it never goes
		/// negative.
		/// </summary>
		private int _mouseEntersCount = 0;
		#region Init&Cleanup

		public CellView(ICellController cellController)
			: base(cellController)
		{
			InitializeComponent();

			MouseWheelMessageFilter.Instance.IsActive = true;
			_soundPanel = CreateSoundPanel();
			_snapshotLabel = CreateAutohideLabel();
			CreateContextMenu();
			CreateStatusPanel();
			CreateTopPanel();
			CreateNameToolTip();
			RestoreDefaults();

			SetCellNumber(Controller.LayoutPosition);
		}

		/// <summary>
		/// The panel is resolved from IoCControls and added to this cell only if the implementation
		/// is a Control.
		/// </summary>
		private ISoundPanel CreateSoundPanel()
		{
			var panel = IoCControls.Instance.Get<ISoundPanel>();
			var control = panel as Control;
			if (control != null)
			{
				Controls.Add(control);
			}
			SetSoundPanelLocation();
			return panel;
		}
		private AutoHideLabel CreateAutohideLabel()
		{
			var label = new AutoHideLabel
			{
				Visible = false,
				LabelText = GARVOLIX.Controls.Resources.UiCoreResource.VideoControl_SnapshotDone,
				Font = new Font("Segoe UI", 10, FontStyle.Bold),
				ForeColor = Color.FromArgb(253, 254, 192),
				BackColor = WinformStyleHelper.CellBackground
			};
			Controls.Add(label);
			return label;
		}
		private void SetSoundPanelLocation()
		{
			var panel = _soundPanel as Control;
			if (panel != null)
			{
				// Aligns the panel's bottom with the player area. With playerPanel 376 high and a
				// 30 high panel, this gives (2, 348).
				panel.Location = new Point(PaddingWidth, PaddingWidth + playerPanel.Height - panel.Height);
			}
		}

		private Button CreateExpandButton()
		{
			var button = new Button
			{
				Text = "",
				Dock = DockStyle.Right,
				BackgroundImage = _maximizeIcon,
				BackgroundImageLayout = ImageLayout.Center,
				Width = 30,
				Height = 10,
				ForeColor = WinformStyleHelper.OverPanelControlForeColor,
				BackColor = WinformStyleHelper.OverPanelControlBackground,
				FlatStyle = FlatStyle.Flat,
				FlatAppearance = { BorderSize = 0 }
			};

			button.Click += ExpandButtonOnClick;
			return button;
		}

		private Button CreateCloseButton()
		{
			var button = new Button
			{
				Text = "",
				Dock = DockStyle.Right,
				BackgroundImage = GARVOLIX.Controls.Resources.UiCoreResource.EndCell,
				BackgroundImageLayout = ImageLayout.Center,
				Width = 50,
				Height = 15,
				ForeColor = WinformStyleHelper.OverPanelControlForeColor,
				BackColor = WinformStyleHelper.OverPanelControlBackground,
				FlatStyle = FlatStyle.Flat,
				FlatAppearance = { BorderSize = 0 }
			};
			button.Click += CloseButtonOnClick;

			return button;
		}
		/// <summary>
		/// Resets the cell to its empty state. Unsubscribing the whole tree first means the
		/// subscriptions below never attach a handler twice. Clearing playerPanel removes any
		/// previous player and the status panel, so the status panel is added back. After this,
		/// only the status panel gets mouse handlers, while drag-drop covers the whole tree.
		/// </summary>
		private void RestoreDefaults()
		{
			UnsubscribePlayerControl(this);
			UnSubscribeDragDrop(this);
			playerPanel.Controls.Clear();
			topPanel.SendToBack();
			ShowBottomPanel(false);
			playerPanel.Controls.Add(_cellStatusPanel);
			SetCellStatus(CellStatus.None);

			SubscribePlayerControl(_cellStatusPanel);
			SubscribeDragDrop(this);
		}

		/// <summary>
		/// Recursive over all children. Buttons skip MouseUp and MouseDoubleClick, so
		/// right-clicking a button opens no context menu and double-clicking expand or close does
		/// not also call Expand.
		/// </summary>
		private void SubscribePlayerControl(Control control)
		{
			control.MouseMove += OnMouseMove;
			control.MouseEnter += OnMouseEnter;
			control.MouseLeave += OnMouseLeave;
			if (!(control is Button))
			{
				control.MouseUp += OnMouseUp;
				control.MouseDoubleClick += OnMouseDoubleClick;
			}
			control.MouseDown += OnMouseDown;
			foreach (Control child in control.Controls)
			{
				SubscribePlayerControl(child);
			}
		}

		private void SubscribeDragDrop(Control control)
		{
			control.AllowDrop = true;
			control.DragEnter += OnDragEnter;
			control.DragDrop += OnDragDrop;
			foreach (Control child in control.Controls)
			{
				SubscribeDragDrop(child);
			}
		}

		private void UnsubscribePlayerControl(Control control)
		{
			control.MouseMove -= OnMouseMove;
			control.MouseEnter -= OnMouseEnter;
			control.MouseLeave -= OnMouseLeave;
			control.MouseDown -= OnMouseDown;
			control.MouseUp -= OnMouseUp;
			control.MouseDoubleClick -= OnMouseDoubleClick;
			foreach (Control child in control.Controls)
			{
				UnsubscribePlayerControl(child);
			}
		}

		private void UnSubscribeDragDrop(Control control)
		{
			control.AllowDrop = false;
			control.DragEnter -= OnDragEnter;
			control.DragDrop -= OnDragDrop;
			foreach (Control child in control.Controls)
			{
				UnSubscribeDragDrop(child);
			}
		}

		/// <summary>
		/// Converts the screen cursor position to client coordinates and tests it against the whole
		/// cell.
		/// </summary>
		private bool MouseInCell()
		{
			var mousePoint = PointToClient(MousePosition);
			return ClientRectangle.Contains(mousePoint);
		}
		private void CreateTopPanel()
		{
			_expandButton = CreateExpandButton();
			topPanel.Controls.Add(_expandButton);
			_closeButton = CreateCloseButton();
			topPanel.Controls.Add(_closeButton);
		}

		/// <summary>
		/// topPanel is a sibling of tableLayoutPanel, which fills the cell. Z-order alone therefore
		/// shows the top panel over the video or hides it behind.
		/// </summary>
		private void ShowTopPanel(bool isShown)
		{
			if (isShown)
			{
				playerPanel.SendToBack();
				topPanel.BringToFront();
			}
			else
			{
				playerPanel.BringToFront();
				topPanel.SendToBack();
			}
		}

		private void CreateContextMenu()
		{
			MenuHelper.Create(_contextMenuStrip, Controller.GetCommands(), true);
			_contextMenuStrip.Renderer = new CustomMenuRenderer();
		}

		private void CreateStatusPanel()
		{
			// Fills playerPanel and starts hidden at the back. SetCellStatus brings it forward for
			// non-playing statuses.
			_cellStatusPanel = new Panel { BackColor = WinformStyleHelper.ColorEmptyCell, Dock = DockStyle.Fill };
			_cellStatusLabel = new Label { Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter };
			_cellStatusPanel.Controls.Add(_cellStatusLabel);
			playerPanel.Controls.Add(_cellStatusPanel);
			_cellStatusPanel.SendToBack();
			_cellStatusPanel.Visible = false;
		}

		private void ShowBottomPanel(bool isVisible)
		{
			cellInfoPanel.Visible = isVisible;
			cellInfoPanel.BackColor = isVisible ? WinformStyleHelper.LayoutPanelBackground : WinformStyleHelper.ColorEmptyCell;
			CheckCellNameLength();
		}

		/// <summary>
		/// Fits the name to the label by shrinking its length in proportion to the widths. For
		/// example, a label 100 wide, a measured text 200 wide and a 40-character name give a ratio
		/// of 0.5, so 40*0.5-4 = 16 characters are kept plus "...". The minus 4 makes room for the
		/// ellipsis, and Math.Max stops a negative length. A hidden or zero-width label gets empty
		/// text.
		/// </summary>
		private void CheckCellNameLength()
		{
			if (cellNameLabel.Width > 0 && cellNameLabel.Visible)
			{
				var name = _cellName;
				int nameWidth = TextRenderer.MeasureText(name, cellNameLabel.Font).Width;
				if (nameWidth >= cellNameLabel.Width)
				{
					double indexCoef = (double)cellNameLabel.Width / (double)nameWidth;
					int acceptableLength = Math.Max(0, (int)(name.Length * indexCoef - 4));
					name = name.Substring(0, acceptableLength) + "...";
				}
				cellNameLabel.Text = name;
			}
			else
			{
				cellNameLabel.Text = string.Empty;
			}
		}

		private void CreateNameToolTip()
		{
			_cellNameToolTip = new ToolTip();
		}
		#endregion
		#region Event handlers

		private void ExpandButtonOnClick(object sender, EventArgs eventArgs)
		{
			Controller.Expand();
		}

		private void CloseButtonOnClick(object sender, EventArgs eventArgs)
		{
			Controller.Close();
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			var player = _nativePlayer as BasePlayer;
			if (player != null)
			{
				player.MouseMoveEvent(e);
			}
		}

		private void OnMouseEnter(object sender, EventArgs e)
		{
			// Any subscribed control raises this, so entering a child counts separately from
			// entering the cell.
			_mouseEntersCount++;
			ShowTopPanel(true);
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			_mouseEntersCount--;
			if (_mouseEntersCount <= 0)
			{
				_mouseEntersCount = 0;
				ShowTopPanel(false);
			}
		}

		private void snapshotButton_Click(object sender, EventArgs e)
		{
			Controller.Snapshot();
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The menu opens at the click point, relative to the control that raised the
				// event.
				MenuHelper.ShowMenu(_contextMenuStrip, (Control)sender, e.Location);
			}
		}

		void OnMouseDoubleClick(object sender, MouseEventArgs mouseEventArgs)
		{
			Controller.Expand();
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// The cell is selected before the event is forwarded to the player.
			Controller.SelectCell();
			var player = _nativePlayer as BasePlayer;
			if (player != null)
			{
				player.MouseDownEvent(e);
			}
		}

		private void OnDragDrop(object sender, DragEventArgs dragEventArgs)
		{
			Controller.DropChannels(dragEventArgs.Data);
		}

		private void OnDragEnter(object sender, DragEventArgs dragEventArgs)
		{
			// Copy is offered only when the controller accepts the data. Otherwise None is offered
			// and no drop follows.
			dragEventArgs.Effect = Controller.CanDrop(dragEventArgs.Data) ? DragDropEffects.Copy : DragDropEffects.None;
		}
		#endregion

		/// <summary>
		/// The border is drawn one pixel inside the client area. An unselected cell draws it in the
		/// layout background colour, which paints over a previous selection border. A repaint of an
		/// unselected cell with the cursor outside also hides the top panel, even when the enter
		/// count is nonzero.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var rect = ClientRectangle;
			Padding = new Padding(PaddingWidth);
			rect.Inflate(-1, -1);
			if (Controller.IsSelected)
			{
				using (var pen = new Pen(WinformStyleHelper.SelectedCellBorderColor, WinformStyleHelper.SelectedCellBorderWidth))
				{
					e.Graphics.DrawRectangle(pen, rect);
				}
			}
			else
			{
				using (var pen = new Pen(WinformStyleHelper.LayoutPanelBackground, WinformStyleHelper.SelectedCellBorderWidth))
				{
					e.Graphics.DrawRectangle(pen, rect);
				}
				if (!MouseInCell())
				{
					ShowTopPanel(false);
				}
			}
		}

		/// <summary>
		/// Both the sound panel position and the name truncation depend on the current size, so
		/// they are redone after each resize.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetSoundPanelLocation();
			CheckCellNameLength();
		}

		#region ICellView
		/// <summary>
		/// The number comes from Controller.LayoutPosition at construction and is shown as plain
		/// decimal text.
		/// </summary>
		public void SetCellNumber(int num)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() => cellNumLabel.Text = num.ToString(), false);
		}

		public void SetCellName(string name)
		{
			// The name is stored on the calling thread, so a later resize can re-truncate it even
			// before the queued update runs.
			_cellName = name;
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				CheckCellNameLength();
				_cellNameToolTip.SetToolTip(cellNameLabel, _cellName);
			},
			false);
		}

		public void SetCellDateTime(DateTime dateTime)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				// For 5 March at 14:07:09 this shows "05.03" and "14:07:09".
				dateLabel.Text = dateTime.ToString("dd.MM");
				timeLabel.Text = dateTime.ToString("HH:mm:ss");
			}, false);
		}

		public void SetCellAspectRatio(bool isOriginal)
		{
			var player = _nativePlayer as BasePlayer;
			if (player != null)
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() => player.SetAspectRatio(isOriginal), false);
			}
		}

		/// <summary>
		/// The equality check runs on the caller's thread before marshaling. Inside, the top and
		/// bottom panels are unsubscribed first, so resubscribing never attaches handlers twice.
		/// </summary>
		public void SetCellStatus(CellStatus cellStatus)
		{
			if (_cellStatus == cellStatus)
			{
				return;
			}
			_cellStatus = cellStatus;
			DispatcherHelper.CheckBeginInvokeOnUI(delegate
			{
				UnsubscribePlayerControl(bottomPanel);
				UnsubscribePlayerControl(topPanel);
				switch (_cellStatus)
				{
					// Only Buffering, FileNotFound and Error set a message. Any other non-playing
					// status keeps the previous label text.
					case CellStatus.Buffering:
						_cellStatusLabel.Text = GARVOLIX.Controls.Resources.UiCoreResource.VideoState_VideoBufferingState_Message;
						break;
					case CellStatus.FileNotFound:
						_cellStatusLabel.Text = GARVOLIX.Controls.Resources.UiCoreResource.VideoState_VideoNotFoundState_Message;
						break;
					case CellStatus.Error:
						_cellStatusLabel.Text = GARVOLIX.Controls.Resources.UiCoreResource.VideoState_VideoErrorState_Message;
						break;
				}
				// An empty (None) cell gets no mouse handlers on the top and bottom panels, so hovering
				// them does not show the top panel.
				if (_cellStatus != CellStatus.None)
				{
					SubscribePlayerControl(bottomPanel);
					SubscribePlayerControl(topPanel);
				}
				// Playing and None hide the message panel. Every other status shows it in front
				// of the player with the info bar visible. None and Playing set no label text.
				if (_cellStatus == CellStatus.Playing || _cellStatus == CellStatus.None)
				{
					_cellStatusPanel.Visible = false;
					_cellStatusPanel.SendToBack();
				}
				else
				{
					ShowBottomPanel(true);
					_cellStatusPanel.BringToFront();
					_cellStatusPanel.Visible = true;
				}
			},
			false);
		}

		/// <summary>
		/// RestoreDefaults removes any previous player from playerPanel; this method does not
		/// dispose it. A non-null player is placed in front, wired for mouse and drag-drop, and
		/// switches the cell to Playing. Passing null leaves the cell in the empty None state.
		/// </summary>
		public void SetPlayerControl(Control player)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(delegate
			{
				RestoreDefaults();
				_nativePlayer = player;
				if (player != null)
				{
					playerPanel.Controls.Add(_nativePlayer);
					_nativePlayer.BringToFront();

					SubscribePlayerControl(_nativePlayer);
					SubscribeDragDrop(_nativePlayer);
					ShowBottomPanel(true);
					SetCellStatus(CellStatus.Playing);
					SetSoundPanelLocation();
				}
				CorrectMouseEnterCount(!(player == null));
				Invalidate();
			}, false);
		}

		/// <summary>
		/// Rebuilding the controls leaves enter counts from removed controls stale. For example, a
		/// count of 3 with the cursor inside becomes 1. A count of 1 with the cursor inside becomes
		/// 0, and so does any count with no player.
		/// </summary>
		private void CorrectMouseEnterCount(bool playerNotNull)
		{
			if (playerNotNull)
			{
				if (MouseInCell() && _mouseEntersCount > 1)
				{
					_mouseEntersCount = 1;
				}
				else
				{
					_mouseEntersCount = 0;
				}
			}
			else
			{
				_mouseEntersCount = 0;
			}
		}

		public void SetSoundSwitch(bool isEnabled)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() => _soundPanel.SetSoundSwitchOnButton(isEnabled), false);
		}

		public void UpdateCellFocus()
		{
			DispatcherHelper.CheckBeginInvokeOnUI(Invalidate, false);
		}

		/// <summary>
		/// Unlike the other setters, this is not marshaled, so it must be called on the UI thread.
		/// </summary>
		public void UpdateExpandButtonStyle()
		{
			_expandButton.BackgroundImage =
				Controller.IsExpanded
				? _normalizeIcon
				: _maximizeIcon;
		}

		public void ShowSnapshotLabel()
		{
			DispatcherHelper.CheckBeginInvokeOnUI(
				() =>
				{
					// Puts the label at the bottom-right corner of the player area, shifted down
					// by the padding.
					_snapshotLabel.Location =
						new Point(
							playerPanel.Width - _snapshotLabel.Width,
							playerPanel.Height - _snapshotLabel.Height + PaddingWidth);
					_snapshotLabel.BringToFront();
					_snapshotLabel.Visible = true;
				},
				false);
		}
		#endregion
		#region Disposing

		/// <summary>
		/// The context menu is released through MenuHelper before the designer components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _contextMenuStrip != null)
			{
				MenuHelper.Dispose(_contextMenuStrip);
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Panel playerPanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Panel cellInfoPanel;
		private System.Windows.Forms.Label cellNumLabel;
		private System.Windows.Forms.Label cellNameLabel;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.Label timeLabel;
		private System.Windows.Forms.Panel topPanel;
		private Button snapshotButton;

		/// <summary>
		/// Builds a two-row table: the player area takes the remaining height and the bottom bar is
		/// fixed at 24. topPanel sits outside the table, anchored top-right over it.
		/// </summary>
		private void InitializeComponent()
		{
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.playerPanel = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cellInfoPanel = new System.Windows.Forms.Panel();
            this.snapshotButton = new System.Windows.Forms.Button();
            this.dateLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.cellNameLabel = new System.Windows.Forms.Label();
            this.cellNumLabel = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.cellInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.playerPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.bottomPanel, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(600, 400);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // playerPanel
            // 
            this.playerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.playerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.playerPanel.Location = new System.Drawing.Point(0, 0);
            this.playerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.playerPanel.Name = "playerPanel";
            this.playerPanel.Size = new System.Drawing.Size(600, 376);
            this.playerPanel.TabIndex = 0;
            // 
            // bottomPanel
            // 
            this.bottomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bottomPanel.Controls.Add(this.cellInfoPanel);
            this.bottomPanel.Controls.Add(this.cellNumLabel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomPanel.Location = new System.Drawing.Point(0, 376);
            this.bottomPanel.Margin = new System.Windows.Forms.Padding(0);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(600, 24);
            this.bottomPanel.TabIndex = 1;
            // 
            // cellInfoPanel
            // 
            this.cellInfoPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cellInfoPanel.Controls.Add(this.cellNameLabel);
            this.cellInfoPanel.Controls.Add(this.snapshotButton);
            this.cellInfoPanel.Controls.Add(this.timeLabel);
            this.cellInfoPanel.Controls.Add(this.dateLabel);
            this.cellInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cellInfoPanel.Location = new System.Drawing.Point(24, 0);
            this.cellInfoPanel.Name = "cellInfoPanel";
            this.cellInfoPanel.Size = new System.Drawing.Size(120, 24);
            this.cellInfoPanel.TabIndex = 0;
            // 
            // cellNameLabel
            // 
            this.cellNameLabel.AutoSize = false;
            this.cellNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cellNameLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.cellNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cellNameLabel.Name = "cellNameLabel";
            this.cellNameLabel.Size = new System.Drawing.Size(200, 24);
            this.cellNameLabel.TabIndex = 3;
            this.cellNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // snapshotButton
            // 
            this.snapshotButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.snapshotButton.BackgroundImage = global::GARVOLIX.Controls.Properties.Resources.snapshot;
            this.snapshotButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.snapshotButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.snapshotButton.FlatAppearance.BorderSize = 0;
            this.snapshotButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.snapshotButton.Margin = new System.Windows.Forms.Padding(PaddingWidth);
            this.snapshotButton.Name = "snapshotButton";
            this.snapshotButton.Size = new System.Drawing.Size(24, 24);
            this.snapshotButton.TabIndex = 0;
            this.snapshotButton.UseVisualStyleBackColor = false;
            this.snapshotButton.Click += new System.EventHandler(this.snapshotButton_Click);
            // 
            // timeLabel
            // 
            this.timeLabel.AutoSize = false;
            this.timeLabel.Anchor = AnchorStyles.None;
            this.timeLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.timeLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.timeLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.timeLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.timeLabel.Margin = new System.Windows.Forms.Padding(PaddingWidth);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(60, 14);
            this.timeLabel.TabIndex = 2;
            this.timeLabel.Text = "00:00:00";
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = false;
            this.dateLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dateLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.dateLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.dateLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.dateLabel.Location = new System.Drawing.Point(27, 5);
            this.dateLabel.Margin = new System.Windows.Forms.Padding(PaddingWidth);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(40, 14);
            this.dateLabel.TabIndex = 1;
            this.dateLabel.Text = "00.00";
            this.dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cellNumLabel
            // 
            this.cellNumLabel.BackColor = GARVOLIX.Controls.Surveillance.Helpers.WinformStyleHelper.ColorEmptyCell;
            this.cellNumLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cellNumLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.cellNumLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.cellNumLabel.ForeColor = System.Drawing.Color.White;
            this.cellNumLabel.Location = new System.Drawing.Point(0, 0);
            this.cellNumLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cellNumLabel.Name = "cellNumLabel";
            this.cellNumLabel.Size = new System.Drawing.Size(24, 24);
            this.cellNumLabel.TabIndex = 1;
            this.cellNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // topPanel
            // 
            this.topPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.topPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.topPanel.Location = new System.Drawing.Point(520, 0);
            this.topPanel.Margin = new System.Windows.Forms.Padding(0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(80, 25);
            this.topPanel.TabIndex = 1;
            // 
            // CellView
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = GARVOLIX.Controls.Surveillance.Helpers.WinformStyleHelper.ColorEmptyCell;
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.topPanel);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "CellView";
            this.Size = new System.Drawing.Size(600, 400);
            this.tableLayoutPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.cellInfoPanel.ResumeLayout(false);
            this.cellInfoPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
