using System;
using System.Collections.Generic;
using GARVOLIX.Client.Device;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces
{
    /// <summary>
    /// Вью-модель редактирования настроек устройства
    /// </summary>
    public interface IConfigDeviceVm
    {
        /// <summary>
        /// GUID
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Имя устройства
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Доменное имя
        /// </summary>
        string DomainName { get; set; }

        /// <summary>
        /// IP адрес устройства
        /// </summary>
        string IP { get; set; }
        
        /// <summary>
        /// Маска IP адреса
        /// </summary>
        string MaskIP { get; }

        /// <summary>
        /// Порт по которому подключается к устройству
        /// </summary>       
        int Port { get; set; }

        /// <summary>
        /// Порт Onvif
        /// </summary>
        int OnvifPort { get; set; }

        /// <summary>
        /// Порт http протокола
        /// </summary>
        int HttpPort { get; set; }

        /// <summary>
        /// Порт rtsp протокола
        /// </summary>
        int RtspPort { get; set; }

        /// <summary>
        /// Маска для порта
        /// </summary>
        string MaskPort { get; }

        /// <summary>
        /// Логин
        /// </summary>
        string Login { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Тип устройства
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Серийный номер
        /// </summary>
        string Serial { get; }

        /// <summary>
        /// Модель оборудования
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Номер входного порта
        /// </summary>
        int AlarmInPortNum { get; }

        /// <summary>
        /// Номер выходного порта
        /// </summary>
        int AlarmOutPortNum { get; }

        /// <summary>
        /// Веб-ссылка устройства
        /// </summary>
        string WebNavigateUri { get; }

        /// <summary>
        /// Текст Веб-ссылки устройства
        /// </summary>
        string WebTextLink { get; }

        /// <summary>
        /// Каналы устройства
        /// </summary>
        IEnumerable<ConfigChannelVm> Channels { get; }

        /// <summary>
        /// Имеются ли поля с введенными данными в режиме редактирования
        /// </summary>
        bool IsEdited { get; }

        /// <summary>
        /// Получить сконфигурированное местройство
        /// </summary>
        clDevice GetDevice { get; }

        /// <summary>
        /// Признак Onvif устройства
        /// </summary>
        bool UseOnvifProtocol { get; }

        /// <summary>
        /// Признак возможности запустить RTSP-поток с устройства
        /// </summary>
        bool UseRtsp { get; }
        
        /// <summary>
        /// Команда для запуска навигационного веб-сайта устройства
        /// </summary>
        DelegateCommand NavigateCommand { get; }

        /// <summary>
        /// Команда для применения имени устройства для маски IP
        /// </summary>
        DelegateCommand SetIpNameCommand { get; }

        /// <summary>
        /// Проверка определения типа устройства
        /// </summary>
        bool DeviceNeedsInitialization { get; }

        /// <summary>
        /// Tells whether forced initialization is allowed; it backs TryInitializeDeviceIfUndefined
        /// with forceInit set to true.
        /// </summary>
        bool CanForceInitialization { get; }

        /// <summary>
        /// Обновляем устройство, если его конфигурация ещё не задана
        /// </summary>
        /// <param name="forceInit">Требуется ли переинициализация даже для обнаруженного онвиф-устройства</param>
        void TryInitializeDeviceIfUndefined(bool forceInit = false);

        /// <summary>
        /// Команда, для принудительной инициализации обнаруженного устройства
        /// </summary>
        AsyncProgressCommand ForceInitDeviceCommand { get; }

        /// <summary>
        /// Result of the last device initialization.
        /// </summary>
        bool DeviceInitState { get; }

        /// <summary>
        /// Text status of the last initialization, shown to the user.
        /// </summary>
        string DeviceInitStatus { get; }

        /// <summary>
        /// Warnings collected during initialization; asynchronous collection so it can be filled
        /// from a worker thread.
        /// </summary>
        AsyncObservableCollection<string> DeviceInitWarnings { get; }

        /// <summary>
        /// Reloads the view model properties from the device model and drops edits not yet saved.
        /// </summary>
        void UpdatePropertiesFromModel();

        /// <summary>
        /// Возвращает собой клонированный объект устройства для в случае сохранения его изменений
        /// </summary>
        /// <returns>Возвращает клонированный объект устройства</returns>
        clDevice GetClonedDevice();
    }
}
