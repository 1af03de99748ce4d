/*
 * Bundles ten repositories, covering archive events and settings, record files and folders, users,
 * roles, sessions, window properties, log settings and devices, behind the IRepositoryManager
 * interface. The constructor creates all ten at once, and each read-only property hands back that
 * same instance for as long as the manager lives. Callers that share one manager therefore share
 * the same repository objects. None of them is created lazily or replaced later.
 */
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemMaintenance;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.ArchiveSystemSettings;
using GARVOLIX.Repository.Security;
using GARVOLIX.Repository.SystemLogs;
using GARVOLIX.Repository.SystemMaintenance;

namespace GARVOLIX.Repository.Utils
{
  public class RepositoryManager : IRepositoryManager
  {
    /// <summary>
    /// Every field is readonly and assigned only in the constructor, so once a manager exists each
    /// property returns a non-null instance.
    /// </summary>
    private readonly IArchiveEventRepository _archiveEventRepo;
    private readonly IArchiveSettingsRepository _archiveSettingsRepo;
    private readonly IRecordFileRepository _recordFileRepo;
    private readonly IUserRepository _userRepository;
    private readonly IRoleRepository _roleRepository;
    private readonly IRecordFolderRepository _recordFoldeRepository;
    private readonly ISessionInfoRepository _sessionInfoRepository;
    private readonly IWindowPropertiesRepository _windowPropertiesRepository;
    private readonly ISystemLogSettingRepository _systemLogSettingRepository;
    private readonly IRepository<MarshalDevice> _deviceRepository;

    /// <summary>
    /// Every repository is built eagerly, so an exception from any one of their constructors
    /// prevents the manager from being created.
    /// </summary>
    public RepositoryManager()
    {
      _archiveEventRepo = new ArchiveEventRepository();
      _archiveSettingsRepo = new ArchiveSettingsRepository();
      _recordFileRepo = new RecordFileRepository();
      _userRepository = new UserRepository();
      _roleRepository = new RoleRepository();
      _recordFoldeRepository = new RecordFolderRepository();
      _sessionInfoRepository = new SessionInfoRepository();
      _windowPropertiesRepository = new WindowPropertiesRepository();
      _systemLogSettingRepository = new SystemLogSettingRepository();
      // The device repository is stored and exposed only as the generic
      // IRepository<MarshalDevice>, so callers see just those members of Devices.DeviceRepository.
      _deviceRepository = new Devices.DeviceRepository();
    }

    /// <summary>
    /// Repository for <see cref="ARCHIVE_EVENT"/>.
    /// </summary>
    public IArchiveEventRepository ArchiveEventRepository
    {
      // Returns the instance made in the constructor; no new repository is created on each call.
      get { return _archiveEventRepo; }
    }

    /// <summary>
    /// Repository for archive system.
    /// </summary>
    public IArchiveSettingsRepository ArchiveSettingsRepository
    {
      get { return _archiveSettingsRepo; }
    }

    /// <summary>
    /// Repository for data files.
    /// </summary>
    public IRecordFileRepository RecordFileRepository
    {
      get { return _recordFileRepo; }
    }

    /// <summary>
    /// Repository for users and user security settings.
    /// </summary>
    public IUserRepository UserRepository
    {
      get { return _userRepository; }
    }

    /// <summary>
    /// Repository for roles.
    /// </summary>
    public IRoleRepository RoleRepository
    {
      get { return _roleRepository; }
    }

    /// <summary>
    /// Репозиторий папок для сохранения файлов записей.
    /// </summary>
    public IRecordFolderRepository RecordFolderRepository
    {
      get { return _recordFoldeRepository; }
    }

    /// <summary>
    /// Репозиторий сессий клиентов поключившихся к серверной части системы.
    /// </summary>
    public ISessionInfoRepository SessionInfoRepository
    {
      get { return _sessionInfoRepository; }
    }

    /// <summary>
    /// Репозиторий свойства окна.
    /// </summary>
    public IWindowPropertiesRepository WindowPropertiesRepository
    {
      get { return _windowPropertiesRepository; }
    }

    /// <summary>
    /// Репозиторий настроек системы логов.
    /// </summary>
    public ISystemLogSettingRepository SystemLogSettingRepository
    {
      get { return _systemLogSettingRepository; }
    }

    /// <summary>
    /// Репозиторий устройств.
    /// </summary>
    public IRepository<MarshalDevice> DeviceRepository
    {
      get { return _deviceRepository; }
    }
  }
}
