namespace GARVOLIX.TaskServer.Schedulers.Base.Data
{
    /// <summary>
    /// Тип задачи планировщика.
    /// </summary>
    public enum JobType
    {
        /// <summary>
        /// Запуск.
        /// </summary>
        Start = 0,

        /// <summary>
        /// Остановка.
        /// </summary>
        Stop = 1,

        /// <summary>
        /// Очистка пула соединений.
        /// </summary>
        ClearConnectionPool = 2,

        /// <summary>
        /// Сборка мусора в базе данных.
        /// </summary>
        DatabaseSweep = 3,
    }
}
