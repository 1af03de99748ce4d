namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    /// <summary>
    /// Интерфейс настройки устройства, значение которой доступно для изменения по всему диапазону возможных значений
    /// </summary>
    /// <typeparam name="T">Тип значения настройки устройства</typeparam>
    public interface IMarshalDeviceSettingSingle<T> : IMarshalDeviceSetting
    {
        /// <summary>
        /// Значение, которое может принимать настройка устройства
        /// </summary>
        T Value { get; set; }
    }
}
