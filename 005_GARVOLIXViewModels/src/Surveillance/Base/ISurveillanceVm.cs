using System;
using System.Collections.Generic;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Базовый интерфейс вьюмодели окна
    /// </summary>
    public interface ISurveillanceVm<TPanelController> : IDisposable
        where TPanelController : ISurveillanceLayoutPanelController
    {
        /// <summary>
        /// Загружает конфигурацию?
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// Вьюмодели конроллёра ячеек.
        /// </summary>
        AsyncObservableCollection<ISurveillanceCellController> CellVms { get; }

        /// <summary>
        /// Выделенная конфигурация.
        /// </summary>
        clSurvGrid SelectedSurveillance { get; }

        /// <summary>
        /// Выделенная ячейка.
        /// </summary>
        ISurveillanceCellController SelectedCellVm { get; set; }

        /// <summary>
        /// Задать панель контроллёру.
        /// </summary>
        /// <param name="panelController">Контроллёр.</param>
        void SetPanel(TPanelController panelController);

        /// <summary>
        /// Получить панель контроллёра.
        /// </summary>
        /// <returns>Контроллёр.</returns>
        TPanelController GetPanel();

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="grid">Конфигурация.</param>
        void Initialization(clSurvGrid grid = null);

        /// <summary>
        /// Добавление нескольких каналов.
        /// </summary>
        /// <param name="channels">Каналы.</param>
        /// <param name="position">Позиция.</param>
        void AddChannels(IEnumerable<clChannel> channels, int position = -1);

        /// <summary>
        /// Добавить канал.
        /// </summary>
        /// <param name="channel">Канал.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="isSelected">Выделенная ячейка.</param>
        ISurveillanceCellController AddChannel(clChannel channel, int position = -1, bool isSelected = true);


        /// <summary>
        /// Удаление ячейки.
        /// </summary>
        void RemoveCell(ISurveillanceCellController cellController);

        /// <summary>
        /// Проверка прав доступа.
        /// </summary>
        void CheckUserRights();
    }
}
