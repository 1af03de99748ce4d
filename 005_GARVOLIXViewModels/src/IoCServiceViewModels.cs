/*
 * Sets up one Ninject kernel with bindings from view-model and service interfaces to their
 * concrete classes, then answers object requests from that kernel. Callers reach it through the
 * shared Instance and pass a kernel to Register exactly once. Register stores the kernel, binds
 * several items itself and hands groups of related bindings to private helper methods, each of
 * which writes into the same kernel. Afterwards the two Get overloads resolve an interface,
 * optionally with constructor arguments. Register must run before any Get. Each binding is either
 * a singleton shared by every consumer of the kernel or transient and built anew for each request.
 */
using Ninject;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.TaskClient;
using GARVOLIX.TaskClient.Core.DiscoveryServers;
using GARVOLIX.TaskClient.WcfWebSettings;
using GARVOLIX.ViewModels.Autorization;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.PreRecords;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigClient;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSync;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings;
using GARVOLIX.ViewModels.Configs.ConfigWindows;
using GARVOLIX.ViewModels.ConfigPerimeters;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs.Interfaces;
using GARVOLIX.ViewModels.ConfigSecurity;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.DeviceArchive;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.FileBrowserDialog.Local;
using GARVOLIX.ViewModels.FileBrowserDialog.Server;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.Monitoring;
using GARVOLIX.ViewModels.Monitoring.Tabs;
using GARVOLIX.ViewModels.Monitoring.Tabs.Sync;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Restart;
using GARVOLIX.ViewModels.SoundPlayer;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Dialogs;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.SystemLog;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using GARVOLIX.ViewModels.TreeSettingsControl;
using GARVOLIX.ViewModels.TreeSettingsDialog;

namespace GARVOLIX.ViewModels
{
    /// <summary>
    /// Контэйнер конфигурации IoС ViewModels
    /// </summary>
    public class IoCServiceViewModels
    {
        /// <summary>
        /// Created as soon as the type is first used. With the private constructor below, this is
        /// the holder other code can reach, so every caller going through Instance shares the one
        /// stored kernel.
        /// </summary>
        public static readonly IoCServiceViewModels Instance = new IoCServiceViewModels();
        
        /// <summary>
        /// Stays null until Register assigns it. Both Get overloads use it directly, so calling Get
        /// before Register fails with an exception instead of returning an object.
        /// </summary>
        private IKernel _container;

        /// <summary>
        /// Private, so code outside the class cannot create a second holder with its own kernel and
        /// must use Instance.
        /// </summary>
        private IoCServiceViewModels()
        {

        }

        /// <summary>
        /// Регистрация конфигурации
        /// </summary>
        public void Register(IKernel container)
        {
            // A second call to Register is rejected before it touches either kernel. The first
            // kernel and its bindings stay in place, and the new kernel receives none of these
            // bindings.
            if (_container != null)
            {
                throw new System.ArgumentException(Resources.IoCServiceViewModels_ContainerRegistered);
            }

            // The field is assigned before any Bind call. If one of the bindings below throws, the
            // field is already set, so a repeated call to Register stops at the guard above
            // instead of binding the same services again.
            _container = container;

            // A concrete class bound to itself with no scope call. Ninject's default transient
            // scope therefore applies, and every request builds a new factory.
            _container.Bind<MediaSourceFactory>().ToSelf();
            // InSingletonScope makes the kernel hand out one object for this binding for as long
            // as the kernel lives. The page-control and fragments view models on the next lines
            // have no scope call and are built fresh on each request.
            _container.Bind<IDownloadArchiveVm>().To<DownloadArchiveVm>().InSingletonScope();
            _container.Bind<IDownloadArchivePageControlVm>().To<DownloadArchivePageControlVm>();
            _container.Bind<IDownloadArchiveFragmentsVm>().To<DownloadArchiveFragmentsVm>();

            // Both are singletons, so any state held by the main window or app settings view model
            // is seen by every class that receives them through injection or Get.
            _container.Bind<IMainWindowViewModel>().To<MainWindowViewModel>().InSingletonScope();
            _container.Bind<IAppSettingsViewModel>().To<AppSettingsViewModel>().InSingletonScope();

            // One facade object serves the whole kernel. Every consumer that asks for
            // IWebSettingsFacade shares it.
            _container.Bind<IWebSettingsFacade>().To<WebSettingsFacadeContractContract>().InSingletonScope();
            // InTransientScope is written out here and for the two log setting view models. It has
            // the same effect as the bindings that have no scope call. For example, two
            // Get<IAlarmWindowSettings>() calls return two distinct objects, while two
            // Get<IAlarmWindowVm>() calls return the same object.
            _container.Bind<IAlarmWindowSettings>().To<AlarmWindowSettingsVm>().InTransientScope();
            _container.Bind<IAlarmWindowVm>().To<AlarmWindowVm>().InSingletonScope();

            // The playback view model is shared. The video-control view model is transient, so
            // each request gets its own.
            _container.Bind<IDeviceArchivePlayBackViewModel>().To<DeviceArchivePlayBackViewModel>().InSingletonScope();
            _container.Bind<IDeviceArchiveVideoControlViewModel>().To<DeviceArchiveVideoControlViewModel>();

            // The log view models and their settings view models are all transient, so nothing
            // held by one resolved instance is seen by the next.
            _container.Bind<ISystemLogVm>().To<SystemLogVm>();
            _container.Bind<ISessionLogVm>().To<SessionLogVm>();
            _container.Bind<ISystemLogSettingVm>().To<SystemLogSettingVm>().InTransientScope();
            _container.Bind<ISessionLogSettingVm>().To<SessionLogSettingVm>().InTransientScope();

            // One discovery object serves the whole kernel. The IP updater on the next line is
            // transient.
            _container.Bind<IServerDiscoveryBase>().To<ClientServerDiscovery>().InSingletonScope();
            _container.Bind<IUpdaterServerIp>().To<ClientUpdaterServerIp>();

            // The authorization view model is transient, while IBlockService is a singleton. Any
            // authorization instance whose constructor takes an IBlockService therefore receives
            // the same block service as every other consumer.
            _container.Bind<IAutorizationVm>().To<AutorizationVm>();
            _container.Bind<IBlockService>().To<BlockService>().InSingletonScope();

            // Both are singletons. An object a singleton receives through its constructor stays
            // with it for the kernel's lifetime, even if that dependency is bound as transient.
            _container.Bind<IArchiveVm>().To<ArchiveVm>().InSingletonScope();
            _container.Bind<ICurrentUserControlVm>().To<CurrentUserControlVm>().InSingletonScope();

            // The player control and window are transient, but ICaretaker is a singleton. Every
            // player object that depends on it shares one caretaker.
            _container.Bind<IPlayerControlVm>().To<PlayerControlVm>();
            _container.Bind<IPlayerWindowVm>().To<PlayerWindowVm>();
            _container.Bind<ICaretaker>().To<Caretaker>().InSingletonScope();

            // Each helper writes its group into the same kernel. Ninject chooses an implementation
            // only when an object is requested, so the order of these calls and of the Bind lines
            // does not change which class a dependency receives.
            RegisterConfigPerimeters(_container);
            RegisterDeviceConfig(_container);
            RegisterConfigAccounts(_container);
            RegisterConfigArchiveSystem(_container);
            RegisterConfigAlarmRules(_container);
            RegisterConfigSchedules(_container);
            RegisterConfigSystem(_container);
            RegisterConfigWindow(_container);
            RegisterConfigSync(_container);
            RegisterConfigClient(_container);

            // Shared server list. Every consumer sees the same list object.
            _container.Bind<IListServersControlVm>().To<ListServersControlVm>().InSingletonScope();

            // The window and control view models of both the local and the server folder browser
            // are transient, so each request starts from a new object.
            _container.Bind<IFolderBrowserDialogLocalControlVm>().To<FolderBrowserDialogLocalControlVm>();
            _container.Bind<IFolderBrowserDialogLocalWindowVm>().To<FolderBrowserDialogLocalWindowVm>();
            _container.Bind<IFolderBrowserDialogServerControlVm>().To<FolderBrowserDialogServerControlVm>();
            _container.Bind<IFolderBrowserDialogServerWindowVm>().To<FolderBrowserDialogServerWindowVm>();

            // The restart window is transient. The calls that follow add the monitoring,
            // surveillance, archive viewer and menu groups.
            _container.Bind<IRestartWindowVm>().To<RestartWindowVm>();
            RegisterMonitoring(_container);
            RegisterSurveillance(_container);
            RegisterArchiveViewer(_container);
            RegisterAppMenu(_container);
            // SoundPlayer is qualified because the imported namespace
            // GARVOLIX.ViewModels.SoundPlayer has the same name. Inside GARVOLIX.ViewModels, the
            // bare name would refer to the namespace, not the class.
            _container.Bind<ISoundPlayer>().To<SoundPlayer.SoundPlayer>().InSingletonScope();
        }

        /// <summary>
        /// All six device-adding view models are singletons. A dialog that asks for them again
        /// later receives the same objects, along with whatever state they kept.
        /// </summary>
        private static void RegisterConfigPerimeters(IKernel container)
        {
            container.Bind<IAddDeviceViewModel>().To<AddDeviceViewModel>().InSingletonScope();
            container.Bind<IAutoFindDevicesControlVm>().To<AutoFindDevicesControlVm>().InSingletonScope();
            container.Bind<IPasswordDevicesControlVm>().To<PasswordDevicesControlVm>().InSingletonScope();
            container.Bind<ILoginPasswordAddEditVm>().To<LoginPasswordAddEditVm>().InSingletonScope();
            container.Bind<IManualFindDeviceControlVm>().To<ManualFindDeviceControlVm>().InSingletonScope();
            container.Bind<IManualAddDeviceControlVm>().To<ManualAddDeviceControlVm>().InSingletonScope();
        }

        /// <summary>
        /// The device config, individual config and group config view models are singletons. The
        /// group template view on the last line is transient.
        /// </summary>
        private static void RegisterDeviceConfig(IKernel container)
        {
            container.Bind<IConfigDevicesVm>().To<ConfigDevicesVm>().InSingletonScope();
            container.Bind<IIndividualConfigDevicesVm>().To<IndividualConfigDevicesVm>().InSingletonScope();
            container.Bind<IGroupConfigDevicesVm>().To<GroupConfigDevicesVm>().InSingletonScope();

            container.Bind<IGroupTemplateViewVm>().To<GroupTemplateViewVm>();
        }

        /// <summary>
        /// All four account and role view models are singletons, including the two edit view
        /// models. Editing a second user or role reuses the object from the first edit.
        /// </summary>
        private static void RegisterConfigAccounts(IKernel container)
        {
            container.Bind<IAccountsViewModel>().To<AccountsViewModel>().InSingletonScope();
            container.Bind<IRolesViewModel>().To<RolesViewModel>().InSingletonScope();
            container.Bind<IRoleEditViewModel>().To<RoleEditViewModel>().InSingletonScope();
            container.Bind<IUserEditViewModel>().To<UserEditViewModel>().InSingletonScope();
        }

        /// <summary>
        /// The settings view models in the first block are singletons, except PreRecordVm, which is
        /// transient. The folder and channel-select dialog view models in the last two blocks are
        /// transient.
        /// </summary>
        private static void RegisterConfigArchiveSystem(IKernel container)
        {
            container.Bind<IArchiveSystemSettingsControlVm>().To<ArchiveSystemSettingsControlVm>().InSingletonScope();
            container.Bind<IVideoArchiveVm>().To<VideoArchiveVm>().InSingletonScope();
            container.Bind<IVideoArchiveCatalogsVm>().To<VideoArchiveCatalogsVm>().InSingletonScope();
            container.Bind<IVideoArchiveCatalogsRecordingVm>().To<VideoArchiveCatalogsRecordingVm>().InSingletonScope();
            container.Bind<ISnapshotArchiveVm>().To<SnapshotArchiveVm>().InSingletonScope();
            container.Bind<IRecordModesVm>().To<RecordModesVm>().InSingletonScope();
            container.Bind<IPreRecordVm>().To<PreRecordVm>();
            container.Bind<IContinuousRecordModeVm>().To<ContinuousRecordModeVm>().InSingletonScope();

            container.Bind<IAddFolderDialogWindowVm>().To<AddFolderDialogWindowVm>();
            container.Bind<IEditFolderDialogWindowVm>().To<EditFolderDialogWindowVm>();
            container.Bind<IAddFolderDialogControlVm>().To<AddFolderDialogControlVm>();
            container.Bind<IDeleteFolderDialogWindowVm>().To<DeleteFolderDialogWindowVm>();
            container.Bind<IDeleteFolderDialogControlVm>().To<DeleteFolderDialogControlVm>();

            container.Bind<IChannelsSelectDialogWindowVm>().To<ChannelsSelectDialogWindowVm>();
            container.Bind<IChannelsSelectDialogControlVm>().To<ChannelsSelectDialogControlVm>();
        }

        /// <summary>
        /// Only AlarmRulesVm is a singleton here. The rule settings, template and both wizard view
        /// models are transient, so each request for a wizard gets new objects.
        /// </summary>
        private static void RegisterConfigAlarmRules(IKernel container)
        {
            container.Bind<IConfigAlarmRuleSettingsVm>().To<ConfigAlarmRuleSettingsVm>();

            container.Bind<IAlarmTemplatesVm>().To<AlarmTemplatesVm>();
            container.Bind<IAlarmTemplateVm>().To<AlarmTemplateVm>();
            container.Bind<IAlarmTemplateWindowVm>().To<AlarmTemplateWindowVm>();
            container.Bind<IAlarmTemplateTriggerWizardWindowVm>().To<AlarmTemplateTriggerWizardWindowVm>();
            container.Bind<IAlarmTemplateTriggerWizardVm>().To<AlarmTemplateTriggerWizardVm>();

            container.Bind<IAlarmRulesVm>().To<AlarmRulesVm>().InSingletonScope();
            container.Bind<IAlarmRuleWizardWindowVm>().To<AlarmRuleWizardWindowVm>();
            container.Bind<IAlarmRuleWizardVm>().To<AlarmRuleWizardVm>();
        }

        /// <summary>
        /// The schedule list and its editing controls are singletons. The copy and holiday dialog
        /// view models are transient.
        /// </summary>
        private static void RegisterConfigSchedules(IKernel container)
        {
            container.Bind<ISchedulesViewModel>().To<SchedulesViewModel>().InSingletonScope();
            container.Bind<ISchedulesListControlVm>().To<SchedulesListControlVm>().InSingletonScope();
            container.Bind<IScheduleWatchControlVm>().To<ScheduleWatchControlVm>().InSingletonScope();
            container.Bind<ISchedulePeriodsControlVm>().To<SchedulePeriodsControlVm>().InSingletonScope();
            container.Bind<IScheduleDayIntervalsControlVm>().To<ScheduleDayIntervalsControlVm>().InSingletonScope();

            container.Bind<ISchedulesCopyWindowVm>().To<SchedulesCopyWindowVm>();
            container.Bind<ISchedulesCopyControlVm>().To<SchedulesCopyControlVm>();

            container.Bind<IHolidaysDialogWindowVm>().To<HolidaysDialogWindowVm>();
            container.Bind<IHolidaysDialogControlVm>().To<HolidaysDialogControlVm>();
        }

        /// <summary>
        /// Every system, server and workplace settings view model here is a singleton, except the
        /// manual add-server window on the last line, which is transient.
        /// </summary>
        private static void RegisterConfigSystem(IKernel container)
        {
            container.Bind<IConfigSystemVm>().To<ConfigSystemVm>().InSingletonScope();
            container.Bind<ICurrentConfigSystemVm>().To<CurrentConfigSystemVm>().InSingletonScope();
            container.Bind<IConfigServerVm>().To<ConfigServerVm>().InSingletonScope();
            container.Bind<ISettingsServerVm>().To<SettingsServerVm>().InSingletonScope();
            container.Bind<ISettingsRetranslatorVm>().To<SettingsRetranslatorVm>().InSingletonScope();
            container.Bind<ISettingsTcpIntegrationVm>().To<SettingsTcpIntegrationVm>().InSingletonScope();
            container.Bind<ISettingsHttpIntegrationVm>().To<SettingsHttpIntegrationVm>().InSingletonScope();
            container.Bind<IConfigWorkplaceVm>().To<ConfigWorkplaceVm>().InSingletonScope();
            container.Bind<IConfigCurrentWorkplaceVm>().To<ConfigCurrentWorkplaceVm>().InSingletonScope();
            container.Bind<IManualAddServerToSystemWindowVm>().To<ManualAddServerToSystemWindowVm>();
        }

        /// <summary>
        /// The window list view models are singletons. The edit window, edit and user window view
        /// models are transient.
        /// </summary>
        private static void RegisterConfigWindow(IKernel container)
        {
            container.Bind<IConfigWindowsVm>().To<ConfigWindowsVm>().InSingletonScope();
            container.Bind<IConfigUserWindowListVm>().To<ConfigUserWindowListVm>().InSingletonScope();
            container.Bind<IConfigWindowListVm>().To<ConfigWindowListVm>().InSingletonScope();
            container.Bind<IConfigWindowEditWindowVm>().To<ConfigWindowEditWindowVm>();
            container.Bind<IConfigWindowEditVm>().To<ConfigWindowEditVm>();
            container.Bind<IConfigUserWindowVm>().To<ConfigUserWindowVm>();
        }

        /// <summary>
        /// A single shared sync config view model.
        /// </summary>
        private static void RegisterConfigSync(IKernel container)
        {
            container.Bind<IConfigSyncVm>().To<ConfigSyncVm>().InSingletonScope();
        }

        /// <summary>
        /// All twelve client config view models and the three tree settings view models are
        /// singletons.
        /// </summary>
        private static void RegisterConfigClient(IKernel container)
        {
            container.Bind<IConfigSnapshotSettingsVm>().To<ConfigSnapshotSettingsVm>().InSingletonScope();
            container.Bind<IConfigClientVm>().To<ConfigClientVm>().InSingletonScope();
            container.Bind<IConfigClientWorkplaceVm>().To<ConfigClientWorkplaceVm>().InSingletonScope();
            container.Bind<IConfigVideoCellVm>().To<ConfigVideoCellVm>().InSingletonScope();
            container.Bind<IConfigCellVideoVm>().To<ConfigCellVideoVm>().InSingletonScope();
            container.Bind<IConfigStreamSettingsVm>().To<ConfigStreamSettingsVm>().InSingletonScope();
            container.Bind<IConfigAutoLoginVm>().To<ConfigAutoLoginVm>().InSingletonScope();
            container.Bind<IConfigDisplayedThemeVm>().To<ConfigDisplayedThemeVm>().InSingletonScope();
            container.Bind<IConfigHotkeysCellVideoVm>().To<ConfigHotkeysCellVideoVm>().InSingletonScope();
            container.Bind<IConfigFullscreenVm>().To<ConfigFullscreenVm>().InSingletonScope();
            container.Bind<IConfigAlarmSoundsVm>().To<ConfigAlarmSoundsVm>().InSingletonScope();
            container.Bind<IConfigSoundSettingsVm>().To<ConfigSoundSettingsVm>().InSingletonScope();

            // The tree settings dialog, its control and its window view model are shared. Unlike
            // the transient dialog windows elsewhere in this class, each request for them returns
            // the same objects.
            container.Bind<ITreeSettingsDialogVm>().To<TreeSettingsDialogVm>().InSingletonScope();
            container.Bind<ITreeSettingsControlVm>().To<TreeSettingsControlVm>().InSingletonScope();
            container.Bind<ITreeSettingsDialogWindowVm>().To<TreeSettingsDialogWindowVm>().InSingletonScope();
        }

        /// <summary>
        /// None of the seven monitoring bindings has a scope call, so the monitoring view model and
        /// each task and sync tab view model are transient.
        /// </summary>
        private static void RegisterMonitoring(IKernel container)
        {
            container.Bind<IMonitoringVm>().To<MonitoringVm>();
            container.Bind<ICommonTasksVm>().To<CommonTasksVm>();
            container.Bind<IRecordTasksVm>().To<RecordTasksVm>();
            container.Bind<ITranslatorTasksVm>().To<TranslatorTasksVm>();
            container.Bind<IExportTasksVm>().To<ExportTasksVm>();
            container.Bind<ISyncResultServerVm>().To<SyncResultServerVm>();
            container.Bind<ISyncResultServerListVm>().To<SyncResultServerListVm>();
        }

        /// <summary>
        /// All ten surveillance bindings are transient. Each request yields new objects, both for
        /// the saved-grid dialogs and for the online and alarm view models and their controllers.
        /// </summary>
        private static void RegisterSurveillance(IKernel container)
        {
            container.Bind<ISavedGridsListBoxVm>().To<SavedGridsListBoxVm>();
            container.Bind<ISaveSurveillanceWindowVm>().To<SaveSurveillanceWindowVm>();
            container.Bind<ISaveAsDuplicateNameDialogVm>().To<SaveAsDuplicateNameDialogVm>();

            // The general layout panel interface is served by the base controller class. The
            // online and alarm modes below have their own panel and cell controller interfaces.
            container.Bind<ISurveillanceLayoutPanelController>().To<BaseSurveillanceLayoutPanelController>();

            container.Bind<ISurveillanceOnlineVm>().To<SurveillanceOnlineVm>();
            container.Bind<ISurveillanceOnlinePanelController>().To<SurveillanceOnlinePanelController>();
            container.Bind<ISurveillanceOnlineCellController>().To<SurveillanceOnlineCellController>();

            container.Bind<ISurveillanceAlarmVm>().To<SurveillanceAlarmVm>();
            container.Bind<ISurveillanceAlarmPanelController>().To<SurveillanceAlarmPanelController>();
            container.Bind<ISurveillanceAlarmCellController>().To<SurveillanceAlarmCellController>();
        }

        /// <summary>
        /// The layout, control panel, time panel, playlist holder and playlist factory are
        /// singletons. The cell, chart, timeline, scroll bar and queue objects are transient.
        /// </summary>
        private void RegisterArchiveViewer(IKernel container)
        {
            container.Bind<ICellController>().To<CellController>();

            // One layout controller serves the whole kernel.
            container.Bind<ILayoutController>().To<WinFormLayoutController>().InSingletonScope();
            container.Bind<IControlPanel>().To<ControlPanel>().InSingletonScope();
            container.Bind<IChartController>().To<ChartController>();
            container.Bind<ITimelineChartController>().To<TimelineChartController>();
            container.Bind<IScrollBarController>().To<ScrollBarController>();
            container.Bind<ITimePanelController>().To<TimePanelController>().InSingletonScope();

            // One playlist holder and one playlist factory are shared by every consumer of the
            // kernel.
            container.Bind<IPlaylistHolder>().To<PlaylistHolder>()
                .InSingletonScope();
            container.Bind<IPlaylistFactory>().To<PlaylistFactory>()
                .InSingletonScope();
            // A new queue object is built on each request.
            container.Bind<IQueueDownloaded>().To<QueueDownloaded>();
        }

        /// <summary>
        /// A single shared menu item list.
        /// </summary>
        private static void RegisterAppMenu(IKernel container)
        {
            container.Bind<IAppMenuItemListVm>().To<AppMenuItemListVm>().InSingletonScope();
        }

        /// <summary>
        /// Определить контейнер объекта
        /// </summary>
        public TClass Get<TClass>() where TClass : class
        {
            // Resolves through the stored kernel. A singleton binding returns the shared object,
            // built on the first request. A transient binding builds a new object and fills its
            // constructor from the other bindings. Requesting an interface with no binding makes
            // Ninject throw an activation exception.
            return _container.Get<TClass>();
        }

        /// <summary>
        /// Определить контейнер объекта, передав значения параметрам его конструктора (по имени)
        /// </summary>
        public TClass Get<TClass>(params Ninject.Parameters.IParameter[] parameters) where TClass : class
        {
            // Works like the overload above, but also passes Ninject parameters such as
            // ConstructorArgument, which are matched to the implementation's constructor
            // parameters by name. For example, new ConstructorArgument("name", value) supplies the
            // constructor parameter called name. The remaining constructor parameters still come
            // from the bindings.
            return _container.Get<TClass>(parameters);
        }

    }
}
