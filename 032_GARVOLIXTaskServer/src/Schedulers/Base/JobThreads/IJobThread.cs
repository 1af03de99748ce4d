using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Base.JobThreads
{
    /// <summary>
    /// Интерфейс для работы с рабочей группой.
    /// </summary>
    public interface IJobThread
    {
        /// <summary>
        /// Имя рабочей группы.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Запустить рабочую группу в асинхронном режиме.
        /// </summary>
        void StartAsync();

        /// <summary>
        /// Запустить рабочую группу в синхронном режиме.
        /// </summary>
        void StartSync();

        /// <summary>
        /// Остановить рабочую группу.
        /// </summary>
        void Stop();
    }
}
