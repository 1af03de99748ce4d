using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
    /// <summary>
    /// Интерфейс контроллера скроллбара времени.
    /// </summary>
    public interface IScrollBarController : IBaseChartController, IBaseController
    {
        /// <summary>
        /// Начальный интервал.
        /// </summary>
        ITimeInterval InitialTimeInterval { get; set; }
    }
}
