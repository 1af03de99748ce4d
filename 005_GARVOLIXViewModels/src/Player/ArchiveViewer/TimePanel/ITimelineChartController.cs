using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
    /// <summary>
    /// Интерфейс контроллера шкалы времени (таймлайна) панели времени.
    /// </summary>
    public interface ITimelineChartController : IBaseChartController, IBaseController
    {
    }
}
