/*
 * Scroll bar controller that remembers the full working interval alongside the shown window.
 * TimePanelController sets both.
 */
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
	public class ScrollBarController : BaseChartController<IScrollBarView>,
									   IScrollBarController
	{
		private ITimeInterval _initialTimeInterval;

		/// <summary>
		/// No view is set at construction, so the base class skips this update. The window is drawn
		/// later through SetWorkingInterval.
		/// </summary>
		public ScrollBarController(ITimeInterval timeInterval)
		{
			InitialTimeInterval = timeInterval;
			UpdateShowedInterval(timeInterval);
		}

		public ITimeInterval InitialTimeInterval
		{
			get { return _initialTimeInterval; }
			set { _initialTimeInterval = value; }
		}
	}
}
