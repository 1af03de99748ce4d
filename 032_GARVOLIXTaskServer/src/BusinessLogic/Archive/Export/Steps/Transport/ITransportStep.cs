using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{
    /// <summary>
    /// The first step of a pipeline: brings the records to the export (device download or local
    /// copy). Pipeline builders create it through its parameterless constructor.
    /// </summary>
    internal interface ITransportStep : IExportStep
    {
    }
}
