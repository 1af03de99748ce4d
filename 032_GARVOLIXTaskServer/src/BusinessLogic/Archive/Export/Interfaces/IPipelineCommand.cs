namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// A pipeline element that is a command to the steps (yield, complete), not a file.
    /// </summary>
    internal interface IPipelineCommand : IExportElement
    {
    }
}
