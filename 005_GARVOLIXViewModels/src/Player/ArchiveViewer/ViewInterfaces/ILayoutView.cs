using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Интерфейс вью раскладки.
    /// </summary>
    public interface ILayoutView
    {
        /// <summary>
        /// Применить раскладку.
        /// </summary>
        /// <param name="gridScheme">Сетка раскладки ячеек.</param>
        void ApplyLayout(clGridScheme gridScheme);

        /// <summary>
        /// Нормализовать ячейку в развернутом состоянии.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void NormalizeCell(ICellController cellController);

        /// <summary>
        /// Максмимизировать ячейку.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void MaximizeCell(ICellController cellController);

        /// <summary>
        /// Подписать на события пустой ячейки.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void SubscribeEmptyCellEvents(ICellController cellController);

        /// <summary>
        /// Отписаться от событий пустой ячейки.
        /// </summary>
        /// <param name="cellController">Контроллер ячейки.</param>
        void UnsubscribeEmptyCellEvents(ICellController cellController);
    }
}
