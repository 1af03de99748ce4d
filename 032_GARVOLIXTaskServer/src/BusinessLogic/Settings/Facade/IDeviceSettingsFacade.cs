namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Facade
{
    using System;
    using System.Collections.Generic;
    using Enums;
    using MarshalObjects;

    /// <summary>
    /// Фасад работы с настройками устройств
    /// </summary>
    public interface IDeviceSettingsFacade
    {
        /// <summary>
        /// Получить настройки устройства
        /// </summary>
        /// <param name="deviceGuid">Идентификатор устройства</param>
        /// <param name="types">Типы необходимых для загрузки настроек</param>
        /// <returns>Настройки устройства</returns>
        MarshalDeviceSettings GetForDevice(Guid deviceGuid, HashSet<DeviceSettingsType> types);

        /// <summary>
        /// Установить настройки на устройство
        /// </summary>
        /// <param name="deviceGuid">Идентификатор устройства</param>
        /// <param name="settings">Передаваемые настройки</param>
        void SaveForDevice(Guid deviceGuid, MarshalDeviceSettings settings);

        /// <summary>
        /// Получить настройки канала устройства
        /// </summary>
        /// <param name="channelGuid">Идентификатор канала устройства</param>
        /// <param name="types">Типы необходимых для загрузки настроек</param>
        /// <returns>Настройки канала устройства</returns>
        MarshalDeviceSettings GetForChannel(Guid channelGuid, HashSet<ChannelSettingsType> types);

        /// <summary>
        /// Установить настройки на канал устройства
        /// </summary>
        /// <param name="channelGuid">Идентификатор канала устройства</param>
        /// <param name="settings">Передаваемые настройки</param>
        void SaveForChannel(Guid channelGuid, MarshalDeviceSettings settings);
    }
}
