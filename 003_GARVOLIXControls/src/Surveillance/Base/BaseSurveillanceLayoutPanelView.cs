/*
 * Keeps a table-layout grid of surveillance cells in step with a grid scheme, filling every scheme
 * spot with either a live cell control or a placeholder empty panel. ApplyScheme must run before
 * cells are added, because AddCellInternal, PrepareAddCell and GetSchemePositionFromCell all look
 * spots up in the stored scheme. Mouse clicks on any nested child select the owning cell, which
 * moves focus, hotkey handling and sound to it and mirrors the choice into both the panel
 * controller and the surveillance view model. Cells leave the grid by being swapped for empty
 * panels in the same spot and span. Their disposal is then queued back onto the UI thread, and
 * window activation events mute or unmute the selected cell's sound.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Controls.Surveillance.ContextMenus;
using GARVOLIX.Controls.Surveillance.DragDrop;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Timers;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Hotkeys;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.Controls.Surveillance.Base
{
    public class BaseSurveillanceLayoutPanelView<TSurveillanceVm, TPanelController> : BaseTableLayoutPanelView<TPanelController>,
                                                                                      ISurveillanceLayoutPanelView,
                                                                                      ISurveillanceLayoutPanelReplaceView
        where TSurveillanceVm : class, ISurveillanceVm<TPanelController>
        where TPanelController : class, ISurveillanceLayoutPanelController
    {
        protected readonly TSurveillanceVm _surveillanceVm;
        /// <summary>
        /// Scheme stored by ApplyScheme; it maps scheme positions to column, row and spans for
        /// every later add or lookup.
        /// </summary>
        private  clGridScheme _scheme;

        public readonly ISurveillanceLayoutPanelDragDrop<TSurveillanceVm, TPanelController> _layoutPanelDragDrop;
        private readonly ContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// Delayed mute, started on window deactivation and cancelled on activation or when focus
        /// moves to a modal window.
        /// </summary>
        private readonly TimerAction _muteTimer;
        /// <summary>
        /// The cell that currently owns the key handlers and sound; ResetSeleted clears it and
        /// SetSelectedCell sets it again.
        /// </summary>
        private ISurveillanceCellView _selectedCellView;
        /// <summary>
        /// Key held on the selected cell; while set, further PreviewKeyDown events, including
        /// auto-repeat, fire no hotkey.
        /// </summary>
        private Keys? _hotKeyDowned;
        private GarvolixWindowBase _window;
        /// <summary>
        /// Equal percentage share per column from the last UpdateColumnStyles; Expand restores
        /// columns to it when a cell collapses.
        /// </summary>
        private float _currentWidth;
        /// <summary>
        /// Equal percentage share per row from the last UpdateRowStyles, restored by Expand on
        /// collapse.
        /// </summary>
        private float _currentHeight;
        /// <summary>
        /// Border width shared by the selection frame in CellPaint and the margin of unselected
        /// cells and empty panels, so both keep the same gap.
        /// </summary>
        private static int _offset = WinformStyleHelper.SelectedCellBorderWidth;

        protected GarvolixWindowBase Window
        {
            get
            {
                // The window is looked up once it is found and cached; while the lookup returns
                // null it is retried on each access.
                return _window ?? 
                    (_window = (GarvolixWindowBase)OpenedWindowsList.FindWindowByControl(this));
            }
        }

        #region Constructor

        protected BaseSurveillanceLayoutPanelView(TSurveillanceVm surveillanceVm)
        {
            _surveillanceVm = surveillanceVm;
            // Made first: a view model that lays its grid out at SetPanel makes the empty cells here.
            _layoutPanelDragDrop = new SurveillanceLayoutPanelDragDrop<TSurveillanceVm, TPanelController>(this);
            AllowDrop = true;

            // The view model drives the grid through this panel's controller.
            _surveillanceVm.SetPanel(Controller);

            _contextMenuStrip = new ContextMenuStrip();
            MenuHelper.Create(_contextMenuStrip, Controller.GetCommands(), false);

            // Sound is muted a moment after the window loses activation (see Window_Deactivated).
            _muteTimer = new TimerAction(1, () => MuteSound(true));

            Dock = DockStyle.Fill;
            Margin = Padding = Padding.Empty;
            CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            ParentChanged += OnParentChanged;
            CellPaint += BaseSurveillanceLayoutPanelView_CellPaint;
        }

        #endregion

        #region Methods of the BaseSurveillanceLayoutPanelView

        #region Events Methods

        /// <summary>
        /// Метод обработки события, возникающего при изменении родительского окна
        /// </summary>
        /// <param name="sender">Текущий контрол</param>
        /// <param name="eventArgs">Аргументы события</param>
        private void OnParentChanged(object sender, EventArgs eventArgs)
        {
            // Fires on every parent change until the control sits inside a window, then detaches
            // itself so the window events are hooked only once.
            if (Window != null)
            {
                ParentChanged -= OnParentChanged;
                Window.Activated += Window_Activated;
                Window.Deactivated += Window_Deactivated;
                Window.OnWindowLostFocus += Window_OnWindowLostFocus;
            }
        }

        private void Window_Activated(object sender, EventArgs eventArgs)
        {
            // A pending mute from a recent deactivation is cancelled, so a quick switch away and
            // back leaves the sound on.
            if (_muteTimer.IsStarted)
            {
                _muteTimer.Stop();
            }

            // Unmuting runs on a worker task rather than in the activation handler.
            System.Threading.Tasks.Task.Factory.StartNew(() => MuteSound(false));
        }

        private void Window_Deactivated(object sender, EventArgs eventArgs)
        {
            _muteTimer.Start();
        }

        private void Window_OnWindowLostFocus(object sender, OnWindowLostFocusEventArgs args)
        {
            // Focus moving to a modal window of the application cancels the pending mute, so sound
            // keeps playing behind a dialog.
            if (args.NewFocusedWindow.IsModal && _muteTimer.IsStarted)
            {
                _muteTimer.Stop();
            }
        }

        private void BaseSurveillanceLayoutPanelView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // The sender may be a nested child of a cell, so the view is found by walking up
                // the parents; an empty panel yields null, which clears the selection.
                ISurveillanceCellView view = GetSurveillanceCellView(sender);
                SetSelectedCell(view, true);
            }
        }

        private void BaseSurveillanceLayoutPanelView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Shows the panel's command menu at the pointer; in this class the handler is
                // attached to empty panels in CreateEmptyPanel.
                MenuHelper.ShowMenu(_contextMenuStrip, (Control)sender, e.Location);
            }
        }

        private void BaseSurveillanceLayoutPanelView_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            // Runs for every grid spot on each repaint; spots holding an empty panel or nothing
            // are left alone.
            var view = GetControlFromPosition(e.Column, e.Row) as ISurveillanceCellView;
            if (view != null)
            {
                var control = (Control) view;
                
                var cellBounds = control.Bounds;
                if (view.IsSelected)
                {
                    // The frame is drawn in the margin around the cell: with a width of 3 the
                    // rectangle starts 2 pixels left of and above the cell and is 3 pixels wider
                    // and taller.
                    cellBounds = new Rectangle(cellBounds.X - (_offset - 1),
                                               cellBounds.Y - (_offset - 1),
                                               cellBounds.Width + _offset * 2 - _offset,
                                               cellBounds.Height + _offset * 2 - _offset);
                    using (var p = new Pen(WinformStyleHelper.SelectedCellBorderColor, _offset))
                    {
                        e.Graphics.DrawRectangle(p, cellBounds);
                    }
                }
                else
                {
                    // Unselected cells get the same margin as empty panels, keeping room for the
                    // frame when they are selected later.
                    control.Margin = new Padding(_offset);
                }
            }
        }

        private void SelectedCell_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only the first key down of a press triggers the hotkey match; the value stays set
            // until the same key is released or focus leaves.
            if (_selectedCellView != null && _selectedCellView.IsSelected && !_hotKeyDowned.HasValue)
            {
                _hotKeyDowned = e.KeyCode;
                MatchingHotkeysHelper.Matching(_selectedCellView.Controller, e.KeyCode);
            }
        }

        private void SelectedCell_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing a different key leaves the held key in place, so hotkeys stay blocked
            // until the first key comes up.
            if (_hotKeyDowned == e.KeyCode)
            {
                _hotKeyDowned = null;
            }
        }

        private void SelectedCell_LostFocus(object sender, EventArgs e)
        {
            // Losing focus drops the held key, as its KeyUp may go to another control.
            _hotKeyDowned = null;
        }

        #endregion

        #region Overrided Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drop is switched off only on explicit dispose; the timer and window handlers
                // below are released on both paths.
                AllowDrop = false;
            }

            base.Dispose(disposing);
            _muteTimer.Dispose();

            // Handlers are detached so the window no longer calls into this disposed panel.
            if (Window != null)
            {
                Window.Activated -= Window_Activated;
                Window.Deactivated -= Window_Deactivated;
                Window.OnWindowLostFocus -= Window_OnWindowLostFocus;
            }
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Метод применения схемы 
        /// </summary>
        /// <param name="scheme">Схема</param>
        public virtual void ApplyScheme(clGridScheme scheme)
        {
            // The scheme is stored before anything else, as the cell placement below and later
            // adds read it.
            _scheme = scheme;
            // Snapshot of the current cell views, taken before Controls changes; it supplies both
            // the views to drop and the views to place again.
            var cellViewList = GetSurveillanceCellViews().ToList();

            // CellList must not be empty, since Max throws on an empty sequence.
            var maxPosition = scheme.CellList.Max(cell => cell.Position);

            // Views beyond the new highest position are dropped: going from nine positions (0 to
            // 8) to four (0 to 3) drops the views at 4 to 8.
            var cellToRemove = cellViewList.Where(cellView => cellView.Position > maxPosition);

            // Dropped views are predisposed and taken out of the grid now, but disposed later on
            // the UI thread by the task at the end.
            foreach (var cellView in cellToRemove)
            {
                cellView.Predispose();
                Controls.Remove(cellView as Control);
            }

            SuspendLayout();
            // Grid size changes first so the spots named by the scheme exist before controls are
            // placed in them.
            MakeLayout(scheme.ColumnList.Count, scheme.RowList.Count);
            ResumeLayout();

            Invalidate();
            Update();

            SuspendLayout();
            // All placeholders are removed and rebuilt from the scheme, since the old ones carry
            // old positions and spans.
            var emptyPanels = Controls.OfType<EmptyPanel>().ToList();
            foreach (var emptyPanel in emptyPanels)
            {
                Controls.Remove(emptyPanel);
            }

            // Walks scheme cells in position order; a cell view with the same position is kept and
            // moved to the scheme's spot, otherwise an empty panel takes the spot.
            foreach (var schemeCell in scheme.CellList.OrderBy(c => c.Position))
            {
                var cellView = cellViewList.FirstOrDefault(cv => cv.Position == schemeCell.Position) as Control;
                if (cellView != null)
                {
                    if (!Controls.Contains(cellView))
                    {
                        Controls.Add(cellView, schemeCell.Col, schemeCell.Row);
                    }
                    else
                    {
                        // A view already in the grid is moved instead of re-added, which keeps its
                        // event hookups.
                        SetCellPosition(cellView, new TableLayoutPanelCellPosition(schemeCell.Col, schemeCell.Row));
                    }
                    SetColumnSpan(cellView, schemeCell.ColSpan);
                    SetRowSpan(cellView, schemeCell.RowSpan);
                }
                else
                {
                    var control = GetControlFromPosition(schemeCell.Col, schemeCell.Row);
                    // A control that is not a cell view counts as position -1 when compared with
                    // the scheme cell.
                    var controlPosition = -1;
                    var isView = control as ISurveillanceCellView;
                    if (isView != null)
                    {
                        controlPosition = isView.Position;
                    }
                    // A spot that is empty or holds a control for another position gets a new
                    // placeholder; a matching control is only moved and respanned.
                    if (control == null || controlPosition != schemeCell.Position)
                    {
                        AddPanel(schemeCell.Position, schemeCell.Col, schemeCell.Row, schemeCell.ColSpan, schemeCell.RowSpan);
                    }
                    else
                    {
                        SetCellPosition(control, new TableLayoutPanelCellPosition(schemeCell.Col, schemeCell.Row));
                        SetColumnSpan(control, schemeCell.ColSpan);
                        SetRowSpan(control, schemeCell.RowSpan);
                    }
                }
            }

            ResumeLayout();

            Invalidate();
            Update();

            // Dropped views are disposed after a 50 ms pause, one by one with 50 ms between them,
            // each through UiInvoke on the panel's UI thread.
            new ThreadedTask(t =>
                {
                    Thread.Sleep(50);
                    foreach (var cellView in cellToRemove)
                    {
                        var view = cellView;
                        Thread.Sleep(50);
                        SafeThreadWinFormHeper.UiInvoke(
                            this, () => ((IDisposable) view).Dispose());
                        
                    }
                }, null, "dispose cells after scheme change", true).Start();
        }

        /// <summary>
        /// Метод замены сопряженного и пустого элементов в таблице
        /// </summary>
        /// <param name="sourceControl">Пустой элемент</param>
        /// <param name="destControl">Элемент связи каналов</param>
        /// <param name="posit">Позиция элементов в таблице</param>
        public virtual void ReplaceEmptyPanel(Control sourceControl, Control destControl, int posit)
        {
            
        }

        /// <summary>
        /// Метод поиска и замены элемента связи каналов на пустой элемент
        /// </summary>
        /// <param name="sourceControl">Элемент, на замену которого происходит операция удаления сопряжения (где удаляется)</param>
        /// <param name="destControl">Элемент, который исключается (кто удаляется)</param>
        public virtual void ControlReplace(Control sourceControl, Control destControl)
        {
            
        }

        /// <summary>
        /// Метод подготовки индикации проигрывания записи
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки</param>
        public virtual void PrepareAddCell(ISurveillanceCellController cellVm)
        {
            // Needs ApplyScheme to have run; a position missing from the scheme, or a spot already
            // holding a real cell, leaves the grid unchanged.
            var schemeCell = _scheme.CellList.FirstOrDefault(c => c.Position == cellVm.Position);
            if (schemeCell != null)
            {
                var control= GetControlFromPosition(schemeCell.Col, schemeCell.Row);
                var panel = control as EmptyPanel;
                if (panel != null)
                {
                    // The status reads as trying to connect when the current user may use the
                    // channel, otherwise as unavailable with "device:channel" inserted.
                    var status = CurrentUserHelper.IsAllowChannel(cellVm.Channel.Guid)
                        ? ViewModels.Resources.SurvCell_PlayerMessage_TryConnecting
                        : string.Format(ViewModels.Resources.SurvCell_PlayerMessage_ChannelUnavailable, string.Format("{0}:{1}", cellVm.Channel.CoupledDevice.Name, cellVm.Channel.Name));
            
                    panel.PrepareAddCell(status);
                }
            }
        }

        /// <summary>
        /// Метод для добавления ячейки просмотра
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки</param>
        /// <param name="isSelected">Флаг установки фокуса</param>
        public virtual void AddCell(ISurveillanceCellController cellVm, bool isSelected = true)
        {
            // Cells added this way always go through the drag-drop path of AddCellInternal.
            AddCellInternal(cellVm, true, isSelected);
        }

        /// <summary>
        /// Метод для удаления ячейки просмотра
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки</param>
        public void RemoveCell(ISurveillanceCellController cellVm)
        {
            // The view is matched by its Equals against the cell controller; when nothing matches,
            // the call does nothing.
            var controlView = GetSurveillanceCellViews()
                .FirstOrDefault(cellView => cellView.Equals(cellVm));
            var control = controlView as Control;

            if (control != null)
            {
                Action action;
                // Collapses first, so rows, columns and hidden cells return to the normal grid
                // before the cell leaves.
                Expand(cellVm, false);
                _layoutPanelDragDrop.UnSubscribe(control);
                UnSubscribeEvents(control);

                // Spot and spans are read while the control is still in the grid, so the empty
                // panel can take exactly the same area.
                var tablePosition = GetPositionFromControl(control);
                var colSpan = GetColumnSpan(control);
                var rowSpan = GetRowSpan(control);

                action = () =>
                    {
                        control.Height = 0;
                        control.Width = 0;
                        Controls.Remove(control);

                        // A cell whose controller is being disposed gets no placeholder, leaving
                        // its spot empty.
                        if (!cellVm.IsDisposing)
                            AddPanel(controlView.Position, tablePosition.Column, tablePosition.Row, colSpan,
                                     rowSpan);

                        // Selection is cleared before disposal, so neither the controller nor the
                        // view model keeps pointing at the removed cell.
                        RemoveFromSelectedCell(controlView);
                        control.Dispose();
                    };

                SafeThreadWinFormHeper.UiInvoke(this, action);
            }
        }

        /// <summary>
        /// Метод для удаления всех ячеек
        /// </summary>
        public void RemoveAll()
        {
            // A list copy is needed because the loop removes from Controls, which
            // GetSurveillanceCellViews enumerates lazily.
            var cellViews = GetSurveillanceCellViews().ToList();

            // All swaps for placeholders happen under one layout suspension, so the grid is laid
            // out once.
            SuspendLayout();
            foreach (var cellView in cellViews)
            {
                var controlView = cellView;
                controlView.Predispose();

                var control = controlView as Control;
                // A view that is not a Control is skipped here but is still deselected and
                // disposed below.
                if (control == null)
                    continue;

                // Hidden before removal so it does not flash during the swap.
                control.Visible = false;

                var position = GetCellPosition(control);
                var colSpan = GetColumnSpan(control);
                var rowSpan = GetRowSpan(control);

                Controls.Remove(control);
                _layoutPanelDragDrop.UnSubscribe(control);
                UnSubscribeEvents(control);

                // Each placeholder takes the removed view's position, spot and spans, keeping the
                // grid shape.
                AddPanel(controlView.Position, position.Column, position.Row, colSpan, rowSpan);
            }
            ResumeLayout();

            foreach (var cellView in cellViews)
            {
                var controlView = cellView;
                RemoveFromSelectedCell(controlView);
            }

            // Disposal is queued on a worker task that marshals each Dispose back to the UI
            // thread, after the grid already shows the placeholders.
            new ThreadedTask(t=>
                {
                    foreach (var cellView in cellViews)
                    {
                        var view = cellView;
                        SafeThreadWinFormHeper.UiInvoke(
                            this, () => ((IDisposable) view).Dispose());
                    }
                }, null, "remove all surv", true).Start();
        }

        /// <summary>
        /// Метод раскрытия/скрытия ячейки
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки</param>
        /// <param name="isExpand">Флаг раскрытия</param>
        public void Expand(ISurveillanceCellController cellVm, bool isExpand)
        {
            // A controller with no matching view on the grid is ignored.
            var control = GetSurveillanceCellViews()
                .FirstOrDefault(cellView => cellView.Equals(cellVm)) as Control;
            if (control != null)
                SafeThreadWinFormHeper.UiInvoke(this, () =>
                    {
                        SuspendLayout();

                        var cellPosition = GetCellPosition(control);
                        // Expanding hides every other control and gives the cell's row and column
                        // a weight of 100 and all others 0, so the cell fills the panel.
                        if (isExpand)
                        {
                            foreach (Control ctrl in Controls)
                            {
                                if (ctrl != control)
                                {
                                    ctrl.Visible = false;
                                }
                            }

                            // In a 2 by 2 grid with the cell at column 1, row 0, row 1 and column
                            // 0 go to 0 while row 0 and column 1 take the whole area.
                            for (var i = 0; i < RowStyles.Count; i++)
                            {
                                if (i != cellPosition.Row)
                                {
                                    RowStyles[i].Height = 0;
                                }
                            }

                            for (var i = 0; i < ColumnStyles.Count; i++)
                            {
                                if (i != cellPosition.Column)
                                {
                                    ColumnStyles[i].Width = 0;
                                }
                            }
                            // Only the start row and column of the cell are kept, so a cell
                            // spanning more rows or columns is shown in its first one only.
                            RowStyles[cellPosition.Row].Height = 100;
                            ColumnStyles[cellPosition.Column].Width = 100;
                        }
                        else
                        {
                            // Collapsing restores the equal shares computed by the last layout
                            // change, not any sizes set elsewhere.
                            for (var i = 0; i < RowStyles.Count; i++)
                            {
                                RowStyles[i].Height = _currentHeight;
                            }

                            for (var i = 0; i < ColumnStyles.Count; i++)
                            {
                                ColumnStyles[i].Width = _currentWidth;
                            }
                            foreach (Control ctrl in Controls)
                            {
                                if (ctrl != control)
                                {
                                    ctrl.Visible = true;
                                }
                            }
                        }

                        ResumeLayout();
                    });
        }

        #endregion

        #region NonVirtual Methods

        internal EmptyPanel CreateEmptyPanel(int position)
        {
            // Position is the scheme position the placeholder stands for; AddCellInternal and
            // PrepareAddCell find it by its spot, not by this value.
            var newPanel = new EmptyPanel { Position = position };
            // Clicks on an empty panel reach the click handler, which maps them to no cell and so
            // clears the selection.
            SubscribeEvents(newPanel);
            newPanel.MouseUp += BaseSurveillanceLayoutPanelView_MouseUp;
            // An empty cell takes a drop as the panel does (a channel from the tree, or a cell moved there).
            _layoutPanelDragDrop.Subscribe(newPanel, AllowDrop);
            return newPanel;
        }

        internal void UnsubscribeFromEmptyPanel(Control panel)
        {
            // Non-placeholder controls are ignored.
            if (panel is EmptyPanel)
            {
                panel.MouseUp -= BaseSurveillanceLayoutPanelView_MouseUp;
                _layoutPanelDragDrop.UnSubscribe(panel);
            }
        }

        /// <summary>
        /// Метод перевода позиции ячейки в таблице в номер позиции на схеме
        /// </summary>
        /// <param name="cellPosition">Позиция</param>
        /// <returns>Номер позиции</returns>
        public int GetSchemePositionFromCell(TableLayoutPanelCellPosition cellPosition)
        {
            // The column and row must match a cell of the applied scheme, as the position is read
            // straight from the match.
            var cell = _scheme.CellList.FirstOrDefault(c => c.Col == cellPosition.Column & c.Row == cellPosition.Row);
            return cell.Position;
        }

        /// <summary>
        /// Метод перевода из номера позиции ячейки табличной модели в табличный формат
        /// </summary>
        /// <param name="position">Позиция</param>
        public TableLayoutPanelCellPosition GetCellFromSchemePosition(int position)
        {
            // Searches cell views only, so a position held by an empty panel finds no control.
            var cell = GetSurveillanceCellViews().FirstOrDefault(cellView => cellView.Position.Equals(position));
            return GetCellPosition(cell as Control);
        }

        /// <summary>
        /// Метод для добавления канала просмотра в ячейку плеера
        /// </summary>
        /// <param name="list">Список добавляемых каналов</param>
        /// <param name="posit">Позиция добавления в таблице</param>
        public void AddChannel(IEnumerable<clChannel> list, int posit)
        {
            // Channels go through the shared drag-drop service with this panel's controller as the
            // drag source, the same path a drop uses.
            SubscribeDragDrop.Instance.AddChannels((IDragSource)Controller, list, posit);
        }

        /// <summary>
        /// Метод замены ячейки просмотра на пустую ячейку
        /// </summary>
        public void ReplaceCellWithEmptyPanel(Control control, bool disposing = true)
        {
            // The control must be a cell view; its spot, spans and matching controller are all
            // read before it leaves the grid.
            var tablePosition = GetCellPosition(control);
            var colSpan = GetColumnSpan(control);
            var rowSpan = GetRowSpan(control);
            var controlView = GetSurveillanceCellViews().FirstOrDefault(cellView => cellView.Position.Equals((control as ISurveillanceCellView).Position));
            // The controller is matched by position in the panel controller's list, to be closed
            // below when disposing is set.
            var match = Controller.CellVms.FirstOrDefault(cell => cell.Position == controlView.Position);
            // The placeholder takes the scheme position of the grid spot, which may differ from
            // the position the removed view held.
            var newPosition = GetSchemePositionFromCell(tablePosition);

            _layoutPanelDragDrop.UnSubscribe(control);
            UnSubscribeEvents(control);
            control.Height = 0;
            control.Width = 0;
            Controls.Remove(control);
            RemoveFromSelectedCell(controlView);

            // Without disposing, the cell leaves the grid but its controller is not closed.
            if (disposing)
            {
                if (match != null)
                {
                    match.Close();
                }
            }
            AddPanel(newPosition, tablePosition.Column, tablePosition.Row, colSpan, rowSpan);
        }

        /// <summary>
        /// Метод для добавления ячейки просмотра в панели просмотра
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки</param>
        /// <param name="allowDrop">Возможность изменения канала</param>
        /// <param name="isSelected">Флаг фокуса ячейки</param>
        protected void AddCellInternal(ISurveillanceCellController cellVm, bool allowDrop = true,
                                       bool isSelected = true)
        {
            // Fails at once when no scheme has been applied, since the cell's spot cannot be found
            // without it.
            ExceptionHelper.ThrowIfArgumentIsNull(_scheme, string.Empty);

            // All grid work runs on the UI thread, so callers on other threads may add cells.
            SafeThreadWinFormHeper.UiInvoke(this, () =>
                {
                    var schemeCell = _scheme.CellList.FirstOrDefault(c => c.Position == cellVm.Position);
                    if (schemeCell != null)
                    {
                        var emptyPanel = GetControlFromPosition(schemeCell.Col, schemeCell.Row);
                        if (emptyPanel != null)
                        {
                            // Only a placeholder, either an EmptyPanel or a control tagged
                            // "EmptyPanel", is replaced; a spot holding a live cell keeps it and
                            // the add is dropped.
                            if (!(emptyPanel is EmptyPanel ||
                                  emptyPanel.Tag != null && (bool) (emptyPanel.Tag.Equals("EmptyPanel"))))
                                return;
                            Controls.Remove(emptyPanel);
                        }

                        // An expanded cell is collapsed before it is placed, as the grid is drawn
                        // at normal sizes.
                        if (cellVm.IsExpand)
                        {
                            cellVm.SetExpandOnUi(false);
                        }

                        Control addedControl;

                        if (allowDrop)
                        {
                            // The control comes from the panel controller's own cell at the same
                            // position, map cells excluded, and is registered for drag-drop on the
                            // way in.
                            addedControl = Controller.CellVms.
                                Where(v => !(v is IMapSurveillanceCellController) && (v.Position == cellVm.Position))
                                .Select(v => _layoutPanelDragDrop.Subscribe(v.Control))
                                .FirstOrDefault();
                        }
                        else
                        {
                            // Without drop the controller's control is placed as is, with no
                            // drag-drop registration.
                            addedControl = cellVm.Control;
                        }

                        addedControl.Dock = DockStyle.Fill;
                        SubscribeEvents(addedControl);

                        this.Controls.Add(addedControl, schemeCell.Col, schemeCell.Row);
                        SetColumnSpan(addedControl, schemeCell.ColSpan);
                        SetRowSpan(addedControl, schemeCell.RowSpan);

                        // Selection here passes selectedByUser as false, unlike a mouse click.
                        if (isSelected)
                        {
                            SetSelectedCell(GetSurveillanceCellViews()
                                .FirstOrDefault(cellView => cellView.Equals(cellVm)), false);
                        }
                    }
                });
        }

        /// <summary>
        /// Метод построения границ таблицы
        /// </summary>
        private void MakeLayout(int columnCount, int rowCount)
        {
            // An unchanged size leaves the styles as they are, including the stored shares used by
            // Expand.
            if (ColumnCount == columnCount && RowCount == rowCount)
                return;

            // Styles are updated before the counts change, using the old counts to know how many
            // styles to add or remove.
            UpdateColumnStyles(columnCount, ColumnCount);
            UpdateRowStyles(rowCount, RowCount);

            ColumnCount = columnCount;
            RowCount = rowCount;
        }

        /// <summary>
        /// Метод для обновления размера строк таблицы
        /// </summary>
        private void UpdateRowStyles(int rowCount, int prevRowCount)
        {
            if (prevRowCount > rowCount)
            {
                // Extra rows are removed from the end: going from 4 to 2 removes indexes 3 and 2.
                for (var i = prevRowCount; i > rowCount; i--)
                {
                    RowStyles.RemoveAt(i - 1);
                }
            }
            else
            {
                for (var i = 0; i < rowCount - prevRowCount; i++)
                {
                    RowStyles.Add(new RowStyle(SizeType.Percent));
                }
            }

            // Integer division: 3 rows give 33 each and 4 rows give 25; the percent styles are
            // then all set to that share.
            _currentHeight = 100 / rowCount;
            foreach (RowStyle eachRowStyle in RowStyles)
            {
                eachRowStyle.Height = _currentHeight;
            }
        }

        /// <summary>
        /// Метод для обновления размера колонок таблицы
        /// </summary>
        private void UpdateColumnStyles(int columnCount, int prevColumnCount)
        {
            if (prevColumnCount > columnCount)
            {
                // Extra columns are removed from the end, as with rows.
                for (var i = prevColumnCount; i > columnCount; i--)
                {
                    ColumnStyles.RemoveAt(i - 1);
                }
            }
            else
            {
                for (var i = 0; i < columnCount - prevColumnCount; i++)
                {
                    ColumnStyles.Add(new ColumnStyle(SizeType.Percent));
                }
            }

            // Integer division as for rows: 3 columns give 33 each.
            _currentWidth = 100 / columnCount;
            foreach (ColumnStyle eachColumnStyle in ColumnStyles)
            {
                eachColumnStyle.Width = _currentWidth;
            }
        }

        /// <summary>
        /// Метод для создания и добавления пустого элемента
        /// </summary>
        /// <param name="position">Позиция</param>
        /// <param name="column">Столбец</param>
        /// <param name="row">Строка</param>
        /// <param name="colSpan">Ширина</param>
        /// <param name="rowSpan">Высота</param>
        private void AddPanel(int position, int column, int row, int colSpan, int rowSpan)
        {
            var emptyPanel = CreateEmptyPanel(position);
            AddControl(emptyPanel, column, row, colSpan, rowSpan);
        }

        /// <summary>
        /// Метод добавления элемента в таблицу
        /// </summary>
        /// <param name="control">Элемент</param>
        /// <param name="column">Столбец</param>
        /// <param name="row">Строка</param>
        /// <param name="colSpan">Ширина</param>
        /// <param name="rowSpan">Высота</param>
        private void AddControl(Control control, int column, int row, int colSpan, int rowSpan)
        {
            // The size is zeroed before adding; the docked fill then sizes the control to its grid
            // area.
            control.Height = 0;
            control.Width = 0;
            Controls.Add(control, column, row);
            SetColumnSpan(control, colSpan);
            SetRowSpan(control, rowSpan);
        }

        /// <summary>
        /// Метод подписки на события
        /// </summary>
        /// <param name="control">Элемент</param>
        protected void SubscribeEvents(Control control)
        {
            // Subscribes the control and, recursively, each child it holds now, so a click
            // anywhere inside a cell reaches the handler; children added later are not covered.
            control.MouseClick += BaseSurveillanceLayoutPanelView_MouseClick;

            foreach (Control child in control.Controls)
            {
                SubscribeEvents(child);
            }
        }

        /// <summary>
        /// Метод отписки от событий
        /// </summary>
        /// <param name="control">Элемент</param>
        protected void UnSubscribeEvents(Control control)
        {
            // Mirrors SubscribeEvents over the same recursive tree, so it must run while the
            // children are still attached.
            control.MouseClick -= BaseSurveillanceLayoutPanelView_MouseClick;

            foreach (Control child in control.Controls)
            {
                UnSubscribeEvents(child);
            }
        }

        /// <summary>
        /// Метод сбора выделения с ячейки
        /// </summary>
        /// <param name="selectedCellView">Выделенная ячейка</param>
        protected void RemoveFromSelectedCell(ISurveillanceCellView selectedCellView)
        {
            if (selectedCellView == null)
                return;

            // Only clears selection when this view's controller is the selected one; removing an
            // unselected cell leaves the selection alone.
            if (selectedCellView.Controller.Equals(Controller.SelectedCellVm))
            {
                selectedCellView.IsSelected = false;

                Controller.SelectedCellVm = null;
                // Both the panel controller and the surveillance view model are cleared together
                // so they do not disagree.
                _surveillanceVm.SelectedCellVm = null;

                (selectedCellView as Control).Refresh();
            }
        }

        /// <summary>
        /// Метод выделения ячейки
        /// </summary>
        /// <param name="selectedCellView">Выделяемая ячейка</param>
        protected virtual void SetSelectedCell(ISurveillanceCellView selectedCellView, bool selectedByUser = false)
        {
            // A null view clears selection in both models, mutes sound and deselects every cell.
            if (selectedCellView == null)
            {
                Controller.SelectedCellVm = null;
                _surveillanceVm.SelectedCellVm = null;

                MuteSound(true);
                ResetSeleted();
            }
            else
            {
                var panel = selectedCellView as Control;
                if (panel != null)
                {
                    // Key handlers move from the old selection to the new one only when the new
                    // one can take focus; otherwise the old control keeps them.
                    if (panel.CanFocus)
                    {
                        panel.Focus();
                        // отписка
                        var control = _selectedCellView as Control;
                        if (control != null)
                        {
                            control.PreviewKeyDown -= SelectedCell_PreviewKeyDown;
                            control.KeyUp -= SelectedCell_KeyUp;
                            control.LostFocus -= SelectedCell_LostFocus;
                        }
                        // ==подписка==
                        panel.PreviewKeyDown += SelectedCell_PreviewKeyDown;
                        panel.KeyUp += SelectedCell_KeyUp;
                        panel.LostFocus += SelectedCell_LostFocus;
                    }

                    selectedCellView.IsSelected = true;

                    // The same controller is set on both the panel controller and the surveillance
                    // view model.
                    Controller.SelectedCellVm = selectedCellView.Controller;
                    _surveillanceVm.SelectedCellVm = selectedCellView.Controller;

                    // The old cell is saved first, because ResetSeleted nulls the field.
                    var oldSelectedCell = _selectedCellView;
                    ResetSeleted(selectedCellView);
                    _selectedCellView = selectedCellView;


                    // When only one cell may play sound, the old cell's sound stops on a switch;
                    // reselecting the same cell leaves it playing.
                    if (!ClientParameters.IsSoundFromAllCells && oldSelectedCell != null && oldSelectedCell.IsSoundOn &&
                        oldSelectedCell != selectedCellView)
                    {
                        oldSelectedCell.PlaySound(false);
                    }

                    if (_selectedCellView.IsSoundOn)
                    {
                        _selectedCellView.PlaySound(true);
                    }
                }
            }

            // Repaints the panel so CellPaint draws the frame for the new selection and drops the
            // old one.
            Invalidate(false);
        }

        /// <summary>
        /// Метод сброса выбора ячеек
        /// </summary>
        /// <param name="exceptCellView">Исключаемая ячейка</param>
        private void ResetSeleted(ISurveillanceCellView exceptCellView = null)
        {
            // A list copy is taken before changing selection flags on the views.
            var selectedCellsView =
                GetSurveillanceCellViews().Where(cellView => cellView != exceptCellView).ToList();
            foreach (var selectedCellView in selectedCellsView)
            {
                selectedCellView.IsSelected = false;
            }

            // The field is always nulled here; SetSelectedCell assigns the new cell right after
            // calling this.
            _selectedCellView = null;
        }

        /// <summary>
        /// Метод получения выбранной ячейки
        /// </summary>
        /// <param name="control">Элемент</param>
        /// <returns>Ячейка</returns>
        private ISurveillanceCellView GetSelectedCell(Control control)
        {
            // Walks up the parent chain from a nested child to the first cell view; reaching the
            // top without one yields null.
            if (control == null)
                return null;

            var cellView = control as ISurveillanceCellView;
            if (cellView != null)
            {
                return cellView;
            }

            return GetSelectedCell(control.Parent);
        }

        /// <summary>
        /// Метод получения списка ячеек на плеере
        /// </summary>
        private IEnumerable<ISurveillanceCellView> GetSurveillanceCellViews()
        {
            // Only direct children that are cell views; empty panels and nested controls are not
            // returned. The result is lazy, so callers that change Controls copy it first.
            return Controls.OfType<ISurveillanceCellView>();
        }

        /// <summary>
        /// Метод получения ячейки по окном по Sender'у
        /// </summary>
        /// <param name="sender">Sender элемента</param>
        /// <returns>Ячейка</returns>
        private ISurveillanceCellView GetSurveillanceCellView(object sender)
        {
            // For a context menu sender the cell is the control the menu was opened on.
            var menuStrip = sender as ContextMenuStrip;
            if (menuStrip != null)
            {
                var cellView = menuStrip.SourceControl as ISurveillanceCellView;
                if (cellView != null)
                {
                    return cellView;
                }
            }

            // Clicks on a placeholder map to no cell.
            if (sender is EmptyPanel)
            {
                return null;
            }

            return GetSelectedCell(sender as Control);
        }

        /// <summary>
        /// Метод отключения/включения звука
        /// </summary>
        /// <param name="mute">Флаг включения/отключения звука</param>
        private void MuteSound(bool mute)
        {

            // Any pending delayed mute is cancelled, so a direct call wins over the timer.
            if (_muteTimer.IsStarted)
            {
                _muteTimer.Stop();
            }

            // Only acts when a single cell plays sound; with sound from all cells each cell keeps
            // its own state.
            if (!ClientParameters.IsSoundFromAllCells && _selectedCellView != null && _selectedCellView.IsSoundOn)
            {
                _selectedCellView.PlaySound(!mute);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Пустая ячейка таблицы
        /// </summary>
        internal class EmptyPanel : Panel
        {
            /// <summary>
            /// Scheme position of the spot this placeholder holds.
            /// </summary>
            public int Position { get; set; }

            public EmptyPanel()
            {
                BackColor = WinformStyleHelper.ColorEmptyCell;
                // Same margin as unselected cells get in CellPaint, so placeholders and cells line
                // up.
                Margin = new Padding(_offset);
                Dock = DockStyle.Fill;
            }

            /// <summary>
            /// Метод отображения статуса перед добавлением ячейки
            /// </summary>
            /// <param name="defaultStatusText">Текст статуса</param>
            internal void PrepareAddCell(string defaultStatusText)
            {
                // The background changes at once, while the label is added through UiInvoke; each
                // call adds another label.
                BackColor = WinformStyleHelper.CellBackground;
                var lbStatus = new Label
                    {
                        TextAlign = ContentAlignment.MiddleCenter,
                        ForeColor = WinformStyleHelper.StatusLabelForeColor,
                        AutoEllipsis = true,
                        Text = defaultStatusText,
                        Dock = DockStyle.Fill
                    };

                SafeThreadWinFormHeper.UiInvoke(this, () => Controls.Add(lbStatus));
            }
        }
    }
}
