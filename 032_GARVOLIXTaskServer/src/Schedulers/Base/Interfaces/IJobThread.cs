using GARVOLIX.TaskServer.Schedulers.Base.Data;

namespace GARVOLIX.TaskServer.Schedulers.Base.Interfaces
{
    /// <summary>
    /// Separate internal type with the same members as the public JobThreads.IJobThread;
    /// implementing one does not implement the other, and this one is not visible outside the
    /// assembly.
    /// </summary>
    internal interface IJobThread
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
