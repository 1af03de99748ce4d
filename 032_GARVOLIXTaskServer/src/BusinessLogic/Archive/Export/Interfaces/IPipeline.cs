using System;
using System.Threading;

using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс конвеера
    /// </summary>
    internal interface IPipeline
    {
        /// <summary>
        /// Запускает конвеер со входными данными
        /// </summary>
        /// <returns>Объект выхода</returns>
        IExportStepOutput Run(IExportStepInput input, CancellationToken cancellationToken);

        /// <summary>
        /// Событие прогресса обработки одного из этапов экспорта
        /// </summary>
        event EventHandler<ExportStepProgressEventArgs> StepProgress;
    }
}
