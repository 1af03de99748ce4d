using System.Collections.Generic;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Интерфейс вью панели времени.
    /// </summary>
    public interface ITimePanelView
    {
        /// <summary>
        /// Добавить таймчарты в панель.
        /// </summary>
        /// <param name="timeChartControllers">Таймчарты.</param>
        /// <param name="cellCount">Количество ячеек.</param>
        void AddTimeChartsToPanel(Dictionary<CellNumberLabel, IChartController> timeChartControllers, int cellCount = -1);

        /// <summary>
        /// Добавить таймлайн.
        /// </summary>
        /// <param name="controller">Контроллер.</param>
        void AddTimeLine(ITimelineChartController controller);

        /// <summary>
        /// Добавить скроллбар в панель.
        /// </summary>
        /// <param name="controller">Контроллер.</param>
        void AddScrollBar(IScrollBarController controller);

        /// <summary>
        /// Включить кнопку смещения вправо.
        /// </summary>
        /// <param name="enable">Включить\Выключить</param>
        void EnableMoveRightButton(bool enable);

        /// <summary>
        /// Включить кнопку смещения влево.
        /// </summary>
        /// <param name="enable">Включить\Выключить</param>
        void EnableMoveLeftButton(bool enable);
    }
}
