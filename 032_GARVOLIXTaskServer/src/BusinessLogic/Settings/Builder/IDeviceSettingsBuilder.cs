namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    using MarshalObjects;

    /// <summary>
    /// Интерфейс объекта создающего настройки устройства
    /// </summary>
    public interface IDeviceSettingsBuilder
    {
        /// <summary>
        /// Построить общие настройки устройства
        /// </summary>
        void BuildDeviceCommonSettings();

        /// <summary>
        /// Построить сетевые настройки устройства
        /// </summary>
        void BuildDeviceNetworkSettings();

        /// <summary>
        /// Построить настройки передачи потока с канала устройства
        /// </summary>
        void BuildChannelEncodingSettings();

        /// <summary>
        /// Построить настройки водяного знака канала устройства
        /// </summary>
        void BuildChannelWaterMarkSettings();

        /// <summary>
        /// Построить настройки обслуживания устройства (или периодической перезагрузке)
        /// </summary>
        void BuildMaintenanceSettings();

        /// <summary>
        /// Получить построенные настройки
        /// </summary>
        /// <returns>Набор настроек устройства</returns>
        MarshalDeviceSettings GetResult();
    }
}
