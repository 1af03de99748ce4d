/*
 * Exposes an export's output files as an ICollection of strings.
 */
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    public interface IExportResult
    {
        ICollection<string> OutputFiles { get; }
    }
}
