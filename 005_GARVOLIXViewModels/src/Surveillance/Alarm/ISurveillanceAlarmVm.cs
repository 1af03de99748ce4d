using System;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    /// <summary>
    /// Интерфейс вьюмодели окна тревог.
    /// </summary>
    public interface ISurveillanceAlarmVm : ISurveillanceVm<ISurveillanceAlarmPanelController>, IDisposable
    {
        /// <summary>
        /// Вьюмодель окна тревог.
        /// </summary>
        IAlarmWindowVm AlarmWindowVm { get; set; }

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="cellsCount">Количество ячеек.</param>
        void Initialization(int cellsCount);

        /// <summary>
        /// Очистить панель.
        /// </summary>
        void Clear();

        /// <summary>
        /// Добавить канал со списком передачи событий.
        /// </summary>
        /// <param name="channel">Каал.</param>
        /// <param name="eventVm">Событие.</param>
        /// <param name="isSelected">Выделенна ячейка.</param>
        /// <returns>Контроллёр ячейки тревог.</returns>
        ISurveillanceAlarmCellController AddChannel(clChannel channel, AlarmEventVm eventVm, bool isSelected = true);
    }
}
