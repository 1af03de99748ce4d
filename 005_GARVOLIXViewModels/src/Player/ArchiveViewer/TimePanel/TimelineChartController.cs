/*
 * Timeline controller whose only behaviour beyond the base class is taking the interval at
 * construction, before any view is attached.
 */
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
	public class TimelineChartController : BaseChartController<ITimelineChartView>, ITimelineChartController
	{
		public TimelineChartController(ITimeInterval timeInterval)
		{
			UpdateShowedInterval(timeInterval);
		}
	}
}
