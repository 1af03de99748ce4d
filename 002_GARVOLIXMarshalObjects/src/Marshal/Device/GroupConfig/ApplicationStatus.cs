namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    /// <summary>
    /// Статусы выполнения
    /// </summary>
    public enum ApplicationStatus
    {
        /// <summary>
        /// Старт
        /// </summary>
        Started,
        /// <summary>
        /// Выполнен
        /// </summary>
        Done,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error
    }
}
