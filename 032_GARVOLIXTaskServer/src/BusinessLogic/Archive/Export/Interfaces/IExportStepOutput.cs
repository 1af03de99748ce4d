using System.Collections.Generic;

using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Выход из этапа экспорта
    /// </summary>
    internal interface IExportStepOutput
    {
        /// <summary>
        /// Коллекция для вывода. Только для записи.
        /// </summary>
        ICollection<IExportElement> OutputData { get; }

        /// <summary>
        /// Определяет, считается ли работа этапа успешной
        /// </summary>
        bool IsSuccess { get; set; }

        /// <summary>
        /// Требуется ли следующему этапу недостающий ввод для обработки (например файлы от предыдущего этапа)
        /// </summary>
        bool InsufficientInput { get; set; }

        /// <summary>
        /// Завершён ли этап полностью
        /// </summary>
        bool IsCompleted { get; set; }
    }
}
