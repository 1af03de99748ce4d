using System.Collections.Generic;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
    /// <summary>
    /// Контроллер панели времени.
    /// </summary>
    public interface ITimePanelController : IBaseController
    {
        /// <summary>
        /// Установка количества ячеек.
        /// </summary>
        /// <param name="cellCount">Количество ячеек.</param>
        void SetCellCount(int cellCount);

        /// <summary>
        /// Максимальное количество таймчартов.
        /// </summary>
        int TimeChartMaxCount { get; }

        /// <summary>
        /// Присоединённые контроллеры ячеек.
        /// </summary>
        List<ICellController> AttachedCellControllers { get; }

        /// <summary>
        /// Добавить ячейку.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void AttachCell(ICellController cellController);

        /// <summary>
        /// Отсоединить ячейку.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void DetachCell(ICellController cellController);

        /// <summary>
        /// Переместить таймшкалы вверх.
        /// </summary>
        void MoveTimeChartsUp();

        /// <summary>
        /// Переместить таймшкалы вниз.
        /// </summary>
        void MoveTimeChartsDown();

        /// <summary>
        /// Хвататит таймчарт.
        /// </summary>
        /// <param name="slideMinute">Хват в минутах.</param>
        void MoveTimeChart(double slideMinute);

        /// <summary>
        /// Установить рабочий интервал.
        /// </summary>
        /// <param name="workInterval">Рабочий интервал.</param>
        void SetWorkingInterval(ITimeInterval workInterval);

        /// <summary>
        /// Колесико мыши на панели времени.
        /// </summary>
        /// <param name="increment">Добавочное усиление.</param>
        /// <param name="location">Рассположение мыши в системе координат элемента таймчарта.</param>
        void MouseWheel(int increment, double location);
    }
}
