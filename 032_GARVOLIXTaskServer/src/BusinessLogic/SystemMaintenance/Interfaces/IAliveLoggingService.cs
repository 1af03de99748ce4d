namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces
{
    /// <summary>
    /// Records when the application starts and when it stops.
    /// </summary>
    internal interface IAliveLoggingService
    {
        /// <summary>
        ///     Обработать начало работы приложения
        /// </summary>
        void ProcessAppStart();

        /// <summary>
        ///     Обработать остановку работы приложения
        /// </summary>
        void ProcessAppStop();
    }
}
