using System.ServiceModel;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// No session mode is set, so each call stands alone and the host keeps no per-client state
    /// between calls.
    /// </summary>
    [ServiceContract]
    public interface IPlayerHost
    {
        /// <summary>
        /// Устанавливает вендора, на которого должны быть настроены данный PlayerHost.
        /// </summary>
        [OperationContract]
        void SetAssociatedVendor(ushort vendor);

        /// <summary>
        /// Запускает плеер указанного вендора.
        /// </summary>
        /// <param name="vendorType">Тип плеера (вендора) в терминах API.</param>
        /// <returns>Строка подключения для IHwndPlayer.</returns>
        [OperationContract]
        [FaultContract(typeof(InsufficientMemoryFault))]
        string RunPlayer(ushort vendorType);

        /// <summary>
        /// Проверяет, можно ли безопасно закрыть процесс плеера.
        /// </summary>
        [OperationContract]
        bool CanKillProcess();

        /// <summary>
        /// Завершает работу.
        /// </summary>
        [OperationContract]
        void ShutdownHost();

        /// <summary>
        /// проверяет, стоит ли плеер на паузе
        /// </summary>
        [OperationContract]
        bool IsIdle();

        /// <summary>
        /// Проверяет, можно ли запустить плеер с таким id.
        /// </summary>
        [OperationContract]
        bool CanStartPlayer(ushort vendorId);
    }
}
