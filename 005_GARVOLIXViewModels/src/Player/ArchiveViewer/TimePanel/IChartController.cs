using System;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
    /// <summary>
    /// Интерфейс таймчарта панели времени.
    /// </summary>
    public interface IChartController : IBaseChartController, IBaseController
    {
        /// <summary>
        /// Добавить ячейку.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void AttachCell(ICellController cellController);

        /// <summary>
        /// Удалить ячейку.
        /// </summary>
        void DetachCell();

        /// <summary>
        /// Устанавливает текущую позицию таймчарта.
        /// </summary>
        /// <param name="currentPosition">Текущая позиция таймчарта.</param>
        void SetCurrentPosition(DateTime currentPosition);
    }
}
