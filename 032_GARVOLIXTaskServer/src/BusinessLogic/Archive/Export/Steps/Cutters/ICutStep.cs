using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Cutters
{
    /// <summary>
    /// A step that cuts the records to the requested interval.
    /// </summary>
    internal interface ICutStep : IExportStep
    {
    }
}
