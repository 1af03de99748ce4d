/*
 * A WinForms TableLayoutPanel that arranges archive-player cells according to a grid scheme. The
 * constructor creates sixteen cell controllers numbered 1 to 16 and registers them with the layout
 * controller. It also hooks right-click handling on their views. ApplyLayout then sizes the grid
 * and places the view of every controller whose position matches a scheme cell. Row and column
 * styles are kept as equal percentages cached in _currentHeight and _currentWidth, so MaximizeCell
 * can collapse all other rows and columns to zero and NormalizeCell can restore the equal split.
 */
using System.Linq;
using System.Windows.Forms;

using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Controls.Surveillance.ContextMenus;
using GARVOLIX.Controls.Player.ArchiveViewer.Cell;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance;

namespace GARVOLIX.Controls.Player.ArchiveViewer.LayoutPanel
{
    public class LayoutPanelView : BasePlayerTableLayoutPanelView<ILayoutController>, ILayoutView
    {
    	/// <summary>
		/// Текущая ширина ячейки в процентах.
		/// </summary>
		private float _currentWidth = 100f;
	    
		/// <summary>
		/// Текущая высота ячейки в процентах.
		/// </summary>
		private float _currentHeight = 100f;
    
		/// <summary>
		/// Всплывающее меню в канале.
		/// </summary>
		private readonly ContextMenuStrip _contextMenuStrip;

        public LayoutPanelView(ILayoutController controller)
            : base(controller)
        {
        	InitializeControl();

			// Cell numbers start at 1, and ApplyLayout maps them to zero-based scheme positions by
			// subtracting 1.
			for (var i = 1; i <= 16; i++)
			{
				var cellController = new CellController(i);
				var cellControlView = new CellView(cellController);
				Controller.ViewCellControllers.Add(cellController);

				// No view is added to Controls here; placement happens only in ApplyLayout.
				SubscribeCell(cellControlView);
			}

			_contextMenuStrip = new ContextMenuStrip();
			// The menu is built once at construction from the controller's commands and is not
			// rebuilt on each right-click.
			MenuHelper.Create(_contextMenuStrip, Controller.GetCommands(), false);
        }
      
		private void InitializeControl()
		{
			// Конфигурация панели
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
			Margin = Padding = Padding.Empty;
			Dock = DockStyle.Fill;
			// Double buffering with all painting done in WM_PAINT reduces flicker while the grid
			// is rebuilt.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

	    /// <summary>
	    /// Rebuilds the row and column styles only when the grid size actually changes. A scheme
	    /// with the same size keeps its styles, with the equal sizes restored over any zero sizes
	    /// left behind by MaximizeCell.
	    /// </summary>
	    private void MakeLayout(int columnCount, int rowCount)
		{
			if (ColumnCount == columnCount && RowCount == rowCount)
			{
				foreach (RowStyle rowStyle in RowStyles)
				{
					rowStyle.Height = _currentHeight;
				}

				foreach (ColumnStyle colStyle in ColumnStyles)
				{
					colStyle.Width = _currentWidth;
				}
				return;
			}

			// Styles are reconciled before ColumnCount and RowCount change, and the old counts are
			// passed in so the helpers know how many styles to add or remove.
			UpdateColumnStyles(columnCount, ColumnCount);
			UpdateRowStyles(rowCount, RowCount);

			ColumnCount = columnCount;
			RowCount = rowCount;
		}

		private void UpdateRowStyles(int rowCount, int prevRowCount)
		{
			int i;
			if (prevRowCount > rowCount)
			{
				// Extra styles are removed from the end, so going from 4 rows to 2 removes index 3
				// and then index 2.
				for (i = prevRowCount; i > rowCount; i--)
				{
					RowStyles.RemoveAt(i - 1);
				}
			}
			else
			{
				for (i = 0; i < (rowCount - prevRowCount); i++)
				{
					RowStyles.Add(new RowStyle(SizeType.Percent));
				}
			}

			// Every row gets an equal share: 3 rows give 33.33 percent each. The value is cached
			// for NormalizeCell and for later same-size MakeLayout calls.
			_currentHeight = 100f / rowCount;
			foreach (RowStyle rowStyle in RowStyles)
			{
				rowStyle.Height = _currentHeight;
			}
		}

		private void UpdateColumnStyles(int columnCount, int prevColumnCount)
		{
			int i;
			if (prevColumnCount > columnCount)
			{
				for (i = prevColumnCount; i > columnCount; i--)
				{
					ColumnStyles.RemoveAt(i - 1);
				}
			}
			else
			{
				for (i = 0; i < (columnCount - prevColumnCount); i++)
				{
					ColumnStyles.Add(new ColumnStyle(SizeType.Percent));
				}
			}

			// Columns get the same equal split: 4 columns give 25 percent each.
			_currentWidth = 100f / columnCount;
			foreach (ColumnStyle colStyle in ColumnStyles)
			{
				colStyle.Width = _currentWidth;
			}
		}


		private void SubscribeCell(Control control)
		{
			// Buttons and everything inside them are skipped, so a right-click on a button does
			// not open the cell menu.
			if (control is Button)
			{
				return;
			}

			control.MouseUp += CellViewOnMouseUp;
			foreach (Control ctrl in control.Controls)
			{
				SubscribeCell(ctrl);
			}
		}

		private void UnsubscribeCell(Control control)
		{
			// Unlike SubscribeCell, this tolerates null and does not skip buttons; removing a
			// handler that was never added has no effect.
			if (control == null) { return; }

			control.MouseUp -= CellViewOnMouseUp;
			foreach (Control ctrl in control.Controls)
			{
				UnsubscribeCell(ctrl);
			}
		}

    	private void CellViewOnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The menu opens at the click point in the coordinates of the control that raised
				// the event, which may be a nested child of a cell.
				MenuHelper.ShowMenu(_contextMenuStrip, (Control)sender, e.Location);
			}
		}


		#region ILayoutView Members

    	public void ApplyLayout(clGridScheme gridScheme)
    	{
			SuspendLayout();
			// All cells are detached first, so cells that are absent from the new scheme
			// disappear.
			Controls.Clear();
			MakeLayout(gridScheme.ColumnList.Count, gridScheme.RowList.Count);
            foreach (var cell in gridScheme.CellList)
            {
				// Scheme positions are zero-based and controller positions one-based, so scheme
				// position 0 picks controller 1; scheme cells with no matching controller are
				// skipped.
				var controller = Controller.ViewCellControllers.FirstOrDefault(controller1 => controller1.LayoutPosition - 1 == cell.Position);
				if (controller != null)
				{
					var cellView = (Control)controller.GetControllerView();
				    if (cellView != null)
				    {
				        SetColumnSpan(cellView, cell.ColSpan);
				        SetRowSpan(cellView, cell.RowSpan);

				        Controls.Add(cellView, cell.Col, cell.Row);
				        cellView.Margin = Padding.Empty;
				        // The view is made visible again because MaximizeCell may have hidden it.
				        cellView.Visible = true;
				        cellView.Invalidate();
				    }
				}
            }

			ResumeLayout(true);
    	}

		public void NormalizeCell(ICellController cellController)
		{
			// Reverses MaximizeCell by showing every control and restoring the cached equal row
			// and column sizes.
			SuspendLayout();
			foreach (Control ctrl in Controls)
			{
				ctrl.Visible = true;
			}

			for (var i = 0; i < RowStyles.Count; i++)
			{
				RowStyles[i].Height = _currentHeight;
			}

			for (var i = 0; i < ColumnStyles.Count; i++)
			{
				ColumnStyles[i].Width = _currentWidth;
			}
			ResumeLayout();
		}

		public void MaximizeCell(ICellController cellController)
		{
			var cellView = (Control)cellController.GetControllerView();
			// The cell's row and column are the only ones that keep any space.
			var cellPos = GetCellPosition(cellView);
			SuspendLayout();

			foreach (Control ctrl in Controls)
			{
				if (ctrl != cellView)
				{
					ctrl.Visible = false;
				}
			}

			for (var i = 0; i < RowStyles.Count; i++)
			{
				if (i != cellPos.Row)
				{
					RowStyles[i].Height = 0F;
				}
			}

			for (var i = 0; i < ColumnStyles.Count; i++)
			{
				if (i != cellPos.Column)
				{
					ColumnStyles[i].Width = 0F;
				}
			}

			// In a 2x2 grid with the cell at row 1, column 0, row 0 and column 1 become 0, and the
			// cell's row and column get 100 percent.
			RowStyles[cellPos.Row].Height = 100f;
			ColumnStyles[cellPos.Column].Width = 100f;
			ResumeLayout();
		}

		public void SubscribeEmptyCellEvents(ICellController cellController)
		{
			// Hooks right-click handling onto the given cell's view tree, with the same Button
			// exclusion as in the constructor.
			SubscribeCell((Control)cellController.GetControllerView());
		}

    	public void UnsubscribeEmptyCellEvents(ICellController cellController)
		{
			UnsubscribeCell((Control)cellController.GetControllerView());
		}

    	#endregion
    }
}
