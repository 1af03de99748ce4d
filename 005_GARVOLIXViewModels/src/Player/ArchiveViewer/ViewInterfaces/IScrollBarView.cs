namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Вью скроллбара панели времени.
    /// </summary>
    public interface IScrollBarView : IBaseChartView
    {
    }
}
