namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    /// <summary>
    /// Базовый интерфейс настройки устройства
    /// </summary>
    public interface IMarshalDeviceSetting
    {
        /// <summary>
        /// Описание настройки, необходимое для установки значения на устройстве
        /// </summary>
        DeviceSettingDescription DeviceSettingDescription { get; }

        /// <summary>
        /// Текстовое описание настройки, для отображения пользователю
        /// </summary>
        string TextDescription { get; }

        /// <summary>
        /// Доступность для изменения устройства
        /// </summary>
        bool IsReadOnly { get; }
    }
}
