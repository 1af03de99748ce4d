/*
 * Groups one getter per repository so callers can reach archive, folder, session, window,
 * log-settings, device, user and role storage through a single object. Each property exposes only
 * its interface type, so callers can use only the operations that type declares.
 */
namespace GARVOLIX.Repository.Interfaces.Utils
{
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Archive;
    using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Security;
    using GARVOLIX.Repository.Interfaces.SystemLogs;
    using GARVOLIX.Repository.Interfaces.SystemMaintenance;

    public interface IRepositoryManager
    {
        IArchiveEventRepository ArchiveEventRepository { get; }

        IArchiveSettingsRepository ArchiveSettingsRepository { get; }

        IRecordFileRepository RecordFileRepository { get; }

        IRecordFolderRepository RecordFolderRepository { get; }

        ISessionInfoRepository SessionInfoRepository { get; }

        IWindowPropertiesRepository WindowPropertiesRepository { get; }

        ISystemLogSettingRepository SystemLogSettingRepository { get; }

        /// <summary>
        /// Typed as the generic IRepository of MarshalDevice rather than IDeviceRepository, so only
        /// the base operations are reachable through this property.
        /// </summary>
        IRepository<MarshalDevice> DeviceRepository { get; }

        IUserRepository UserRepository { get; }

        IRoleRepository RoleRepository { get; }
    }
}
