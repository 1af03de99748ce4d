using System;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Events;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces
{
    /// <summary>
    /// Интерфейс для вью-модели редактирования настроек каналов 
    /// </summary>
    public interface IConfigChannelVm
    {
        /// <summary>
        /// Номер видеоканала
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Имя канала
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Имеются ли поля с введенными данными в режиме редактирования
        /// </summary>
        bool IsEdited { get; }

        /// <summary>
        /// Получить сконфигурированный канал
        /// </summary>
        clChannel GetChannel { get; }

        /// <summary>
        /// Доступность включения/отключения детектора движения для канала
        /// </summary>
        bool CanDetectMotion { get; set; }

        /// <summary>
        /// Костыльные свойства для загрузки RTSP-ссылки в карточке моего устройства
        /// </summary>
        AsyncProgressCommand ReadRtspInfoCommand { get; }

        /// <summary>
        /// Производить инициализацию данных канала
        /// </summary>
        /// <param name="channel">Выбранный канал для конфигурирования</param>
        void Update(clChannel channel);

        /// <summary>
        /// Событие для возможности вывести всплывающее окно с необходимым сообщением для пользователя
        /// </summary>
        event EventHandler<ShowMessageBoxEventArgs> OnShowMessageBox;
    }
}
