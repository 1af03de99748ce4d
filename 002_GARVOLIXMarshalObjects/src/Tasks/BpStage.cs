using System;

namespace GARVOLIX.MarshalObjects.Tasks
{   /// <summary>
    /// Этап выполнения Бизнес процесса
    /// </summary>
    [Serializable]
    public enum BpStage : byte
    {
        /// <summary>
        /// Создан, но еще не выполнял ни одного метода
        /// </summary>
        Created,
        /// <summary>
        /// Метод BeforeExecute выполняется
        /// </summary>
        BeforeExecute,
        /// <summary>
        /// Метод Execute выполняется
        /// </summary>
        Execute,
        /// <summary>
        /// Метод AfterExecute выполняется
        /// </summary>
        AfterExecute,
        /// <summary>
        /// Метод ServerBeforeExecute выполняется
        /// </summary>
        ServerBeforeExecute,
        /// <summary>
        /// Метод ServerExecute выполняется
        /// </summary>
        ServerExecute,
        /// <summary>
        /// Метод ServerAfterExecute выполняется
        /// </summary>
        ServerAfterExecute,
        /// <summary>
        /// Выполнение завершено
        /// </summary>
        Complete,
    }
}
