namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// Интерфейс настройки устройства, значение которой ограничено набором значений
    /// </summary>
    /// <typeparam name="T">Тип значения настройки устройства</typeparam>
    public interface IMarshalDeviceSettingSingleWithAllowedValues<T> : IMarshalDeviceSetting
    {
        /// <summary>
        /// Реестр допустимых значений
        /// </summary>
        IEnumerable<T> AllowedValues { get; }

        /// <summary>
        /// Выбранное значение
        /// </summary>
        T SelectedValue { get; set; }
    }
}
