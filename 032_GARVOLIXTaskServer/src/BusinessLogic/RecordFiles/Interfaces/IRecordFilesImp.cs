using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces
{
    /// <summary>
    /// Record files of a channel in a time interval, and snapshots taken from them.
    /// </summary>
    internal interface IRecordFilesImp : IRecordFilesFacade
    {
    }
}
