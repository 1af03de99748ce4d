using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Конроллёр панели.
    /// </summary>
    public interface ISurveillanceLayoutPanelController : IBaseController, IMenuCommands, IDragSource
    {
        /// <summary>
        /// Событие изменения конфигурации.
        /// </summary>
        event System.EventHandler OnChangedGrid;

        /// <summary>
        /// Инициализация проходит?
        /// </summary>
        bool IsInitialization { get; set; }

        /// <summary>
        /// Конфигурация.
        /// </summary>
        clSurvGrid Grid { get; }

        /// <summary>
        /// Вьюмодели конроллёра ячеек.
        /// </summary>
        AsyncObservableCollection<ISurveillanceCellController> CellVms { get; }

        /// <summary>
        /// Выделенная ячейка.
        /// </summary>
        ISurveillanceCellController SelectedCellVm { get; set; }

        /// <summary>
        /// Применить конфигурацию.
        /// </summary>
        /// <param name="grid">Конфигурация.</param>
        void ApplyGrid(clSurvGrid grid);

        /// <summary>
        /// Оповещение о добавлении ячейки.
        /// </summary>
        /// <param name="cellVm">Вьюмодель контроллёра ячейки.</param>
        void PrepareAddCell(ISurveillanceCellController cellVm);

        /// <summary>
        /// Добавить ячейку.
        /// </summary>
        /// <param name="cellVm">Вьюмодель контроллёра ячейки.</param>
        /// <param name="isSelected">Выделенная ячейка.</param>
        void AddCell(ISurveillanceCellController cellVm, bool isSelected = true);

        /// <summary>
        /// Удалить ячейку.
        /// </summary>
        /// <param name="cellVm">Вьюмодель контроллёра ячейки.</param>
        void RemoveCell(ISurveillanceCellController cellVm);

        /// <summary>
        /// Очистить все ячейки.
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// Оповещение о действии.
        /// </summary>
        /// <param name="position">Позиция.</param>
        /// <param name="countAddingCells">Количество добавляемых ячеек.</param>
        void Prepare(int position, int countAddingCells);

        /// <summary>
        /// Проверяет если текущая схема является достаточной для одновременного открытия ячейек.
        /// </summary>
        /// <param name="isCheckFullCells">Проверять заполненность ячеек.</param>
        /// <param name="position">Позиция.</param>
        bool CheckChangeNextSheme(bool isCheckFullCells = true, int position = -1);

        /// <summary>
        /// Получить следующую схему.
        /// </summary>
        clGridScheme GetNextSheme();


        /// <summary>
        /// Получить первую свободную ячейку.
        /// </summary>
        /// <param name="position">Позиция.</param>
        int GetFirstFreePosition(int position = -1);

        /// <summary>
        /// Ячейка в расширенное состояние.
        /// </summary>
        /// <param name="cellVm">Выыюмодель контроллёра ячейки.</param>
        /// <param name="isExpand">Расширяется.</param>
        void Expand(ISurveillanceCellController cellVm, bool isExpand);

        /// <summary>
        /// Возвращает вью.
        /// </summary>
        ISurveillanceLayoutPanelView GetControllerView();
    }
}
