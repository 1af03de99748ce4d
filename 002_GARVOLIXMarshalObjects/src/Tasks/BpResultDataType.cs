using System;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Результат выполнения Бизнес процесса
    /// </summary>
    [Serializable]
    public enum BpResultDataType
    {
        /// <summary>
        /// Успешное выполнение
        /// </summary>
        Succeed,
        /// <summary>
        /// БП был прерван
        /// </summary>
        Interrupted,
        /// <summary>
        /// Выполнение БП было остановлено из-за
        /// неразрешающего результата выполнения предыдущих задач
        /// </summary>
        Blocked,
        /// <summary>
        /// При выполнении задачи возникла ошибка, 
        /// что привело к остановке задачи
        /// </summary>
        Failed,

    }
}
