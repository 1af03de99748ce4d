/*
 * Result of one step's processing: the produced elements plus the IsSuccess, InsufficientInput and
 * IsCompleted flags the pipeline reads to move on, rerun, fall back or fail.
 */
using System.Collections.Generic;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportStepOutput : IExportStepOutput
    {
        public ICollection<IExportElement> OutputData { get; private set; }


        public bool IsSuccess { get; set; }

        public bool InsufficientInput { get; set; }

        public bool IsCompleted { get; set; }

        public ExportStepOutput(bool success, IEnumerable<IExportElement> elements = null)
        {
            IsSuccess = success;
            // Elements are copied into a new list, and a null sequence gives an empty one.
            OutputData = elements == null ? new List<IExportElement>() : new List<IExportElement>(elements);
        }
    }
}
