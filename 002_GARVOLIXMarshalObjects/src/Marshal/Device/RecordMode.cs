namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Режим записи
    /// </summary>
    public enum RecordMode
    {
        /// <summary>
        /// Стоп
        /// </summary>
        Stop = 0,
        /// <summary>
        /// По расписанию
        /// </summary>
        Schedule = 0x1,
        /// <summary>
        /// Постоянная запись
        /// </summary>
        Continuous = 0x2
    }
}
