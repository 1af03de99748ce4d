/*
 * Collects the output file paths of an export in a list that starts empty and cannot be replaced
 * from outside.
 */
using System.Collections.Generic;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportResult : IExportResult
    {
        public ExportResult()
        {
            OutputFiles = new List<string>();
        }

        public ICollection<string> OutputFiles { get; private set; }
    }
}
