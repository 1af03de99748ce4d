using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Базовый интерфейс вью чарта.
    /// </summary>
    public interface IBaseChartView
    {
        /// <summary>
        /// Установить интервал.
        /// </summary>
        /// <param name="timeInterval">Временной интервал.</param>
        void SetShowedInterval(ITimeInterval timeInterval);

        /// <summary>
        /// Очистить вью.
        /// </summary>
        void Clear();
    }
}
