using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Client.Device;

namespace GARVOLIX.Controls.Surveillance.DragDrop
{
	/// <summary>
	/// The controller type must be a class implementing the layout panel controller interface, so
	/// the view model's controller can be compared by reference.
	/// </summary>
	public interface ISurveillanceLayoutPanelDragDrop<TSurveillanceVm, TPanelController>
		where TSurveillanceVm : ISurveillanceVm<TPanelController> where TPanelController : class, ISurveillanceLayoutPanelController
	{
		#region Methods

		/// <summary>
		/// Pass false for allowDrop to let a control start drags without accepting drops.
		/// Returns the control itself, so a cell can be subscribed and added in one step.
		/// </summary>
		Control Subscribe(Control control, bool allowDrop = true);

		/// <summary>
		/// Maps a subscribed control back to the cell view it hosts.
		/// </summary>
		ISurveillanceCellView GetCellView(Control control);

		/// <summary>
		/// Pair with Subscribe for each control so handlers do not keep a removed cell alive.
		/// </summary>
		void UnSubscribe(Control control);

		#endregion Methods
	}
}
