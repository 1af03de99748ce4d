namespace GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums
{
    /// <summary>
    /// Тип окна для классификации перечень доступных операций
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// Главное окно настроек системы
        /// </summary>
        MainWindow = 1,

        /// <summary>
        /// Главное окно мониторинга
        /// </summary>
        SurveillanceWindow = 2,

        /// <summary>
        /// Окно мониторинга и истории системных событий системы
        /// </summary>
        SystemLogMainWindow = 3,

        /// <summary>
        /// Окно с информацией о текущих сработавших правилах, оповещение оператора о событиях
        /// </summary>
        AlarmWindow = 4
    }
}
