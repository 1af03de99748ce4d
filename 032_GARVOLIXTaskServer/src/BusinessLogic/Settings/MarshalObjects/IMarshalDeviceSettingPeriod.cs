namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    /// <summary>
    /// Интерфейс периода на настройке устройства
    /// </summary>
    /// <typeparam name="T">Тип значения настройки устройства</typeparam>
    public interface IMarshalDeviceSettingPeriod<T> : IMarshalDeviceSetting
    {
        /// <summary>
        /// Начало периода
        /// </summary>
        T Start { get; set; }

        /// <summary>
        /// Конец периода
        /// </summary>
        T End { get; set; }
    }
}
