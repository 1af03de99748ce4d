using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces
{
    /// <summary>
    /// Snapshot settings (count and interval per snapshot type).
    /// </summary>
    internal interface ISnapshotSettingsImp : ISnapshotSettingsFacade
    {
    }
}
