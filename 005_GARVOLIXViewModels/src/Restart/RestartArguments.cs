namespace GARVOLIX.ViewModels.Restart
{
    /// <summary>
    /// Аргументы перезапуска приложения.
    /// </summary>
    public enum RestartArguments
    {
        /// <summary>
        /// Перезапуск.
        /// </summary>
        Restart = 0,

        /// <summary>
        /// Идентификатор процесса.
        /// </summary>
        ProcessId = 1,
    }
}
