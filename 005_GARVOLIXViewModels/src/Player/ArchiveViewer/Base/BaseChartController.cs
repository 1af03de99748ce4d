using System;
using DevExpress.Xpf.Grid;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Base
{
	/// <summary>
	/// Shared base for the time-panel charts. It keeps the typed view and passes mouse-drag
	/// increments on to subscribers.
	/// </summary>
	public abstract class BaseChartController<TTimeChartView> : IBaseChartController
		where TTimeChartView : IBaseChartView
	{
		protected TTimeChartView View;

		public IBaseChartView GetView()
		{
			return View;
		}

		public event EventHandler<TimeChartMouseMoveEventsArgs> OnMouseMove;

		/// <summary>
		/// The increment is passed through unchanged. TimePanelController treats it as minutes to
		/// shift the visible interval.
		/// </summary>
		public void MouseMove(double increment)
		{
			if (OnMouseMove != null)
			{
				OnMouseMove(this, new TimeChartMouseMoveEventsArgs(increment));
			}
		}

		public void UpdateShowedInterval(ITimeInterval timeInterval)
		{
			// При изменении интервала показа нужно перерисовать чарт.
			Action action = () => View.SetShowedInterval(timeInterval);

			// Без этой проверки при вызове выделения отрезка происходит
			// A first chance exception of type 'System.NullReferenceException' occurred in GARVOLIX.Utils.dll
			// System.NullReferenceException was unhandled
			if (View != null)
			{
				// The redraw is queued to the UI thread, because interval changes can come from
				// non-UI threads.
				DispatcherHelper.CheckBeginInvokeOnUI(
					action,
					false);
			}
		}

		public void SetControllerView(IView view)
		{
			if (view != null)
			{
				// A null view is ignored, so an already-set view is kept. A view of the wrong type
				// throws InvalidCastException.
				View = (TTimeChartView) view;
			}
		}
	}
}
