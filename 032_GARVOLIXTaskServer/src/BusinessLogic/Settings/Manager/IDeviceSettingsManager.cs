namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Manager
{
    using System;
    using System.Collections.Generic;
    using TaskServer.BusinessLogic.Settings.Enums;
    using TaskServer.BusinessLogic.Settings.MarshalObjects;

    /// <summary>
    /// Обработчик настроек устройств
    /// </summary>
    public interface IDeviceSettingsManager
    {
        /// <summary>
        /// Загрузка настроек для устройства
        /// </summary>
        /// <param name="types">Типы необходимых для загрузки настроек</param>
        void Load(HashSet<DeviceSettingsType> types);

        /// <summary>
        /// Установка настроек для устройства
        /// </summary>
        /// <param name="settings">Передаваемые настройки</param>
        void SendForDevice(MarshalDeviceSettingCollection settings);

        /// <summary>
        /// Загрузка настроек для канала устройства
        /// </summary>
        /// <param name="channelGuid">Канал устройства</param>
        /// <param name="types">Типы необходимых для загрузки настроек</param>
        void Load(Guid channelGuid, HashSet<ChannelSettingsType> types);

        /// <summary>
        /// Установка настроек для канала устройства
        /// </summary>
        /// <param name="channelGuid">Канал устройства</param>
        /// <param name="settings">Передаваемые настройки</param>
        void SendForChannel(Guid channelGuid, MarshalDeviceSettingCollection settings);
    }
}
