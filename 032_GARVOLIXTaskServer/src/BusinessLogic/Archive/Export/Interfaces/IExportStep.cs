using System;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс этапа экспорта
    /// </summary>
    internal interface IExportStep
    {
        /// <summary>
        /// Тип стадии экспорта
        /// </summary>
        ExportStage StepDescription { get; }

        /// <summary>
        /// Сколько минимально требуется файлов для запуска процесса
        /// </summary>
        int RequiredInputNumber { get; }

        /// <summary>
        /// Определяет, можно ли отдавать этот шаг в другой поток
        /// </summary>
        bool IsReentrant { get; }

        /// <summary>
        /// Входные данные
        /// </summary>
        IExportStepInput InputData { get; }

        /// <summary>
        /// Выполняет работу этапа
        /// </summary>
        /// <returns>Состояние</returns>
        IExportStepOutput Process(CancellationToken cancellationToken);

        /// <summary>
        /// Прогресс выполнения этапа
        /// </summary>
        event System.EventHandler<ExportStepProgressEventArgs> Progress;

        /// <summary>
        /// Определяет, что входные данные доступны только для чтения и не должны очищаться
        /// Полезно для проигрывателей и других этапов, которые только просматривают файлы по инструкции
        /// </summary>
        bool HasReadOnlyInput { get; }
    }
}
