namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Вью шкалы времени (таймлайна) панели времени.
    /// </summary>
    public interface ITimelineChartView : IBaseChartView
    {
    }
}
