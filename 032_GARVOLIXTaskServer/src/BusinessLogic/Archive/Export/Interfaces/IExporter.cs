using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс экспортера
    /// </summary>
    public interface IExporter
    {
        /// <summary>
        /// Начать экспорт
        /// </summary>
        /// <returns>Результат работы экспорта и сопутствующую информацию</returns>
        Task<IExportResult> Export(CancellationToken cancellationToken);

        /// <summary>
        /// Запущен
        /// </summary>
        event EventHandler<ExportStartedEventArgs> Started;

        /// <summary>
        /// Окончание одного из этапов экспорта
        /// </summary>
        event EventHandler<ExportStepProgressEventArgs> StepProgress;

        /// <summary>
        /// Окончание экспорта, успешное или нет
        /// </summary>
        event EventHandler<ExportFinishedEventArgs> Finished;
    }
}
