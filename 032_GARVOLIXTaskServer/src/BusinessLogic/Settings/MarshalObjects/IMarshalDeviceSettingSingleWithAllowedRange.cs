namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    /// <summary>
    /// Интерфейс настройки устройства, значения которого ограничены пределами. Настройки такого типа можно установить на желаемом значении, с учетом ограничения сверху и снизу.
    /// </summary>
    /// <typeparam name="T">Тип значения настройки устройства</typeparam>
    public interface IMarshalDeviceSettingSingleWithAllowedRange<T> : IMarshalDeviceSetting
    {
        /// <summary>
        /// Минимально допустимое значение
        /// </summary>
        T MinAllowedValue { get; }

        /// <summary>
        /// Максимально допустимое значение
        /// </summary>
        T MaxAllowedValue { get; }

        /// <summary>
        /// Выбранное значение
        /// </summary>
        T SelectedValue { get; set; }
    }
}
