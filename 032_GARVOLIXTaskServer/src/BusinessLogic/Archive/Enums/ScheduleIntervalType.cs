namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Enums
{
    /// <summary>
    /// Типы интервалов
    /// </summary>
    public enum ScheduleIntervalType
    {
        /// <summary>
        /// Тревога
        /// </summary>
        Alarm = 1,

        /// <summary>
        /// Движение
        /// </summary>
        Move = 2,

        /// <summary>
        /// Обычный
        /// </summary>
        Ordinary = 3
    }
}
