namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    using System.Collections.Generic;
    using Enums;
    using MarshalObjects;

    /// <summary>
    /// Интерфейс объекта конструирующего настройки устройства
    /// </summary>
    internal interface IDeviceSettingsDirector
    {
        /// <summary>
        /// Конструирование настроек устройства
        /// </summary>
        /// <param name="types">Типы которых необходимо получить</param>
        void GenerateSettings(HashSet<DeviceSettingsType> types);

        /// <summary>
        /// Конструирование настроек канала устройства
        /// </summary>
        /// <param name="types">Типы которых необходимо получить</param>
        void GenerateSettings(HashSet<ChannelSettingsType> types);

        /// <summary>
        /// Получить построенные настройки
        /// </summary>
        /// <returns>Набор настроек устройства</returns>
        MarshalDeviceSettings GetResult();
    }
}
