using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.Controls.Surveillance.DragDrop
{
	/// <summary>
	/// Drag and drop of a layout panel's cells: a cell dragged onto another cell swaps the two, onto
	/// a placeholder moves there; channels dragged from the device tree are added at the drop slot.
	/// The move is carried out by the panel that owns the dragged cell.
	/// </summary>
	public class SurveillanceLayoutPanelDragDrop<TSurveillanceVm, TPanelController> : ISurveillanceLayoutPanelDragDrop<TSurveillanceVm, TPanelController>
		where TSurveillanceVm : ISurveillanceVm<TPanelController> where TPanelController : class, ISurveillanceLayoutPanelController
	{
		private readonly TableLayoutPanel _panel;
		private Point? _mouseDownPoint;

		public SurveillanceLayoutPanelDragDrop(TableLayoutPanel panel)
		{
			_panel = panel;
		}

		public Control Subscribe(Control control, bool allowDrop = true)
		{
			control.AllowDrop = allowDrop;
			control.MouseDown += Control_MouseDown;
			control.MouseMove += Control_MouseMove;
			control.DragEnter += Control_DragOver;
			control.DragOver += Control_DragOver;
			control.DragDrop += Control_DragDrop;
			return control;
		}

		public ISurveillanceCellView GetCellView(Control control)
		{
			// A drag or drop lands on the innermost child, so the owning cell is found up the parents.
			while (control != null && !(control is ISurveillanceCellView))
			{
				control = control.Parent;
			}
			return control as ISurveillanceCellView;
		}

		public void UnSubscribe(Control control)
		{
			control.MouseDown -= Control_MouseDown;
			control.MouseMove -= Control_MouseMove;
			control.DragEnter -= Control_DragOver;
			control.DragOver -= Control_DragOver;
			control.DragDrop -= Control_DragDrop;
		}

		private void Control_MouseDown(object sender, MouseEventArgs e)
		{
			_mouseDownPoint = e.Button == MouseButtons.Left ? e.Location : (Point?)null;
		}

		private void Control_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || !_mouseDownPoint.HasValue)
				return;

			// The drag starts only once the mouse leaves the system drag rectangle, so a click
			// still selects the cell.
			var dragSize = SystemInformation.DragSize;
			var dragRect = new Rectangle(new Point(_mouseDownPoint.Value.X - dragSize.Width / 2,
			                                       _mouseDownPoint.Value.Y - dragSize.Height / 2), dragSize);
			if (dragRect.Contains(e.Location))
				return;

			_mouseDownPoint = null;
			var cellControl = GetCellView((Control)sender) as Control;
			if (cellControl != null)
			{
				cellControl.DoDragDrop(new DataObject(typeof(ISurveillanceCellView).FullName, cellControl), DragDropEffects.Move);
			}
		}

		private void Control_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = GetDraggedCell(e) != null || GetDraggedChannels(e).Any() ? DragDropEffects.Move : DragDropEffects.None;
		}

		private void Control_DragDrop(object sender, DragEventArgs e)
		{
			var target = (Control)sender;
			var targetCell = GetCellView(target) as Control;
			// A drop on a placeholder (or one of its children) targets the slot the placeholder fills.
			var destControl = targetCell ?? GetSlotControl(target);
			if (destControl == null)
				return;

			var destPanel = (ISurveillanceLayoutPanelReplaceView)_panel;
			var position = destPanel.GetSchemePositionFromCell(_panel.GetCellPosition(destControl));

			var sourceControl = GetDraggedCell(e);
			if (sourceControl != null)
			{
				if (sourceControl == destControl)
					return;
				var sourcePanel = sourceControl.Parent as ISurveillanceLayoutPanelReplaceView;
				if (sourcePanel == null)
					return;
				if (targetCell != null)
					sourcePanel.ControlReplace(sourceControl, destControl);
				else
					sourcePanel.ReplaceEmptyPanel(sourceControl, destControl, position);
				return;
			}

			var channels = GetDraggedChannels(e).ToList();
			if (channels.Count > 0)
			{
				destPanel.AddChannel(channels, position);
			}
		}

		private Control GetSlotControl(Control control)
		{
			while (control != null && control.Parent != _panel)
			{
				control = control.Parent;
			}
			return control;
		}

		private static Control GetDraggedCell(DragEventArgs e)
		{
			return e.Data.GetData(typeof(ISurveillanceCellView).FullName) as Control;
		}

		private static IEnumerable<GARVOLIX.Client.Device.clChannel> GetDraggedChannels(DragEventArgs e)
		{
			// Channels come from the device tree as its selected nodes, wrapped in the container the
			// tree's drag puts them in (as the archive cells read them).
			var container = e.Data.GetData(typeof(List<NodeViewData>)) as GARVOLIX.ViewModels.TreeViewControl.Helpers.NodeDataContainer;
			var nodes = container != null ? container.Data as List<NodeViewData> : null;
			if (nodes == null)
				return Enumerable.Empty<GARVOLIX.Client.Device.clChannel>();
			return nodes.Select(node => node.NodeData as INodeChannel)
			            .Where(node => node != null && node.Channel != null)
			            .Select(node => node.Channel);
		}
	}
}
