using System;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Статус Бизнес процесса.
    /// Необходим потому, что класс <see cref="BizTask"/>
    /// является атомарным объектом только при определенных статусов
    /// </summary>
    [Serializable]
    public enum BpStatus : byte
    {
        /// <summary>
        /// Создан
        /// </summary>
        Created = 1,
        /// <summary>
        /// Ожидает в очереди
        /// </summary>
        WaitInQueue = 5,
        /// <summary>
        /// Выполняется
        /// </summary>
        Running = 1 << 1,
        /// <summary>
        /// Выполнен
        /// </summary>
        Completed = 1 << 2,
       
    }
}
