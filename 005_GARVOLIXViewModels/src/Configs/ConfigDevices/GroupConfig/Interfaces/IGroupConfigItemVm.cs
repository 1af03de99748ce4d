using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces
{
    /// <summary>
    /// One row in the group settings grid: a server, device and channel with its last apply result.
    /// </summary>
    public interface IGroupConfigItemVm
    {
        /// <summary>
        /// Свойство, выбран ли канал
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Сервер
        /// </summary>
        clConfigServer Server { get; }

        /// <summary>
        /// Устройство
        /// </summary>
        clDevice Device { get; }

        /// <summary>
        /// Видеоканал
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Guid объекта
        /// </summary>
        Guid TargetGuid { get; }
        
        /// <summary>
        /// Время последней записи
        /// </summary>        
        DateTime? Time { get; set; }

        /// <summary>
        /// Последняя успешла настройки
        /// </summary>
        clGroupTemplate LastSuccess { get; set; }

        /// <summary>
        /// Последняя попытка применения
        /// </summary>
        clGroupTemplate Last { get; set; }

        /// <summary>
        /// Статус попытки применения настроек
        /// </summary>
        ApplicationStatus LastStatus { get; set; }

        /// <summary>
        /// Наименование статуса
        /// </summary>
        string LastStatusName { get; set; }

        /// <summary>
        /// Описательная часть статуса
        /// </summary>
        string LastDescription { get; set; }

        /// <summary>
        /// True while this row's current settings are being read from the device.
        /// </summary>
        bool IsGettingCurrentSettings { get; set; }
    }
}
