/*
 * Builds the application menu tree. Fill clears MenuItems and adds a single root node holding the
 * settings headers with their sub-tab items, then a separator, the local and device archive
 * headers, the window-opening items, a second separator and the list of currently opened windows.
 * Items whose permission check fails are dropped as they are added, so the tree shows only what
 * the current user may run. RefreshOpenedWindowsCommand finds the opened-window list anywhere in
 * the tree and refills it from the operator facade. WindowType must be set before Fill or a
 * refresh for the entries to receive it.
 */
namespace GARVOLIX.ViewModels.AppMenuItems
{
    using System.Collections.Generic;
    using DevExpress.Xpf.Mvvm;
    using GARVOLIX.TaskClient.Helpers;

    using GARVOLIX.TaskClient.WcfOperator;
    using GARVOLIX.ViewModels.AlarmWindow;
    using GARVOLIX.ViewModels.Helpers;

    using Ninject;

    using Surveillance;

    public class AppMenuItemListVm : ViewModelBase, IAppMenuItemListVm
    {
        #region Fields

        /// <summary>
        /// Resolved from the service locator when the instance is created, not passed in through
        /// the constructor.
        /// </summary>
        readonly IOperatorFacade _operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();

        /// <summary>
        /// Passed on to the alarm item, which asks it for the monitor number when the alarm window
        /// is opened.
        /// </summary>
        readonly IDependencyMonitor _monitor;

        DelegateCommand _refreshOpenedWindowsCommand;

        AsyncObservableCollection<BaseAppMenuItemVm> _menuItems = new AsyncObservableCollection<BaseAppMenuItemVm>();

        public AsyncObservableCollection<BaseAppMenuItemVm> MenuItems
        {
            get { return _menuItems; }
            protected set { _menuItems = value; }
        }

        #endregion

        #region Constructors

        public AppMenuItemListVm(IDependencyMonitor monitor)
        {
            _monitor = monitor;
        }

        #endregion

        #region enthods

        /// <summary>
        /// Each call rebuilds the whole tree from scratch, so the root collection always ends up
        /// holding exactly one item.
        /// </summary>
        public void Fill()
        {
            MenuItems.Clear();
            var mainMenuVm = new DefaultAppMenuItemVm(Resources.AppMenuItemListVm_MainMenu);

            // Each string child gets a tab index equal to the number of children already added, so
            // Auto, FindParams and Passwords open sub-tabs 0, 1 and 2 of AddDeviceVm. The header
            // itself reaches the root only if the settings permission passes.
            var addItemVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_AddDeviceVm, AppSettingTabs.AddDeviceVm);
            addItemVm.AddChild(Resources.AppMenuItemListVm_AddDeviceVm_Auto);
            addItemVm.AddChild(Resources.AppMenuItemListVm_AddDeviceVm_FindParams);
            addItemVm.AddChild(Resources.AppMenuItemListVm_AddDeviceVm_Passwords);
            mainMenuVm.AddChild(addItemVm);

            var configItemVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ConfigDevicesVm, AppSettingTabs.ConfigDevicesVm);
            configItemVm.AddChild(Resources.AppMenuItemListVm_ConfigDevicesVm_Individual);
            configItemVm.AddChild(Resources.AppMenuItemListVm_ConfigDevicesVm_Group);
            mainMenuVm.AddChild(configItemVm);

            var accountsMenuVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_AccountsVm, AppSettingTabs.AccountsVm);
            accountsMenuVm.AddChild(Resources.AppMenuItemListVm_AccountsVm_Roles);
            accountsMenuVm.AddChild(Resources.AppMenuItemListVm_AccountsVm_Users);
            mainMenuVm.AddChild(accountsMenuVm);

            var archiveMenuVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm, AppSettingTabs.ArchiveSystemSettingsControlVm);
            archiveMenuVm.AddChild(Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_FolderParams);
            archiveMenuVm.AddChild(Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_RecordParams);
            archiveMenuVm.AddChild(Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_ModeParams);
            mainMenuVm.AddChild(archiveMenuVm);

            var alarmMenuVmHeadVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ConfigAlarmRuleSettingsVm, AppSettingTabs.ConfigAlarmRuleSettingsVm);
            alarmMenuVmHeadVm.AddChild(Resources.AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Rule);
            alarmMenuVmHeadVm.AddChild(Resources.AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Triggers);
            mainMenuVm.AddChild(alarmMenuVmHeadVm);

            var getCurrentSettingsVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ConfigClientVm, AppSettingTabs.ConfigClientVm);
            getCurrentSettingsVm.AddChild(Resources.AppMenuItemListVm_ConfigSystemVm_ClientParams);
            getCurrentSettingsVm.AddChild(Resources.AppMenuItemListVm_ConfigSystemVm_VideoCellParams);
            // A ready-made item that points at a different main tab (ConfigWindowsVm, sub-tab 0)
            // from its header. It goes through the base AddChild, so it is still filtered by the
            // settings permission.
            getCurrentSettingsVm.AddChild(new SettingAppMenuItemVm(Resources.AppMenuItemListVm_ConfigSystemVm_ConfigWindowsVm, AppSettingTabs.ConfigWindowsVm));
            mainMenuVm.AddChild(getCurrentSettingsVm);

            var getSettingsVm = new SettingHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ConfigSystemVm, AppSettingTabs.ConfigSystemVm);
            getSettingsVm.AddChild(Resources.AppMenuItemListVm_ConfigSystemVm_ConfigSystem);
            getSettingsVm.AddChild(Resources.AppMenuItemListVm_ConfigSystemVm_ServerParams);
            getSettingsVm.AddChild(new SettingAppMenuItemVm(Resources.AppMenuItemListVm_ConfigSystemVm_ManualSync, AppSettingTabs.ConfigSyncVm));
            getSettingsVm.AddChild(new SettingAppMenuItemVm(Resources.AppMenuItemListVm_ConfigSystemVm_Schedules, AppSettingTabs.SchedulesViewModel));
            mainMenuVm.AddChild(getSettingsVm);

            // add separator 1
            mainMenuVm.AddChild(new SeparatorAppMenuItemVm());


            // The main tab passed to an archive header is used only by its string AddChild
            // overload. The children added here are ready-made archive items, each of which opens
            // its archive window on sub-tab index 0 or 1.
            var archiveHeaderAppMenu = new ArchiveHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_Local, AppSettingTabs.AccountsVm);
            archiveHeaderAppMenu.AddChild(new LocalArchiveAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_WatchLocal, 0));
            archiveHeaderAppMenu.AddChild(new LocalArchiveAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_ExportLocal, 1));
            mainMenuVm.AddChild(archiveHeaderAppMenu);

            var archiveDeviceHeaderAppMenu = new ArchiveHeaderAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_Device, AppSettingTabs.AccountsVm);
            archiveDeviceHeaderAppMenu.AddChild(new DeviceArchiveAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_WatchDevice, 0));
            archiveDeviceHeaderAppMenu.AddChild(new DeviceArchiveAppMenuItemVm(Resources.AppMenuItemListVm_ArchiveVm_ExportDevice, 1));
            mainMenuVm.AddChild(archiveDeviceHeaderAppMenu);

            // The new-surveillance and alarm items are kept only while the user is online and has
            // window control. The monitor item has no override of CanExecuted, so it is always
            // kept.
            mainMenuVm.AddChild(new NewSurvilanceAppMenuItemVm(Resources.AppMenuItemListVm_NewSurvilance));
            mainMenuVm.AddChild(new MonitorAppMenuItemVm(Resources.AppMenuItemListVm_Monitor));
            mainMenuVm.AddChild(new AlarmAppMenuItemVm(Resources.AppMenuItemListVm_Alarm, _monitor));
            
            // add separator 2
            mainMenuVm.AddChild(new SeparatorAppMenuItemVm());

            // The list is filled right away, so it shows the current windows without waiting for a
            // refresh.
            var openWindowListAppMenuItemVm =
                new OpenWindowListAppMenuItemVm(Resources.AppMenuItemListVm_OpenWindowList);
            AddToOpenedWindowList(openWindowListAppMenuItemVm);
            mainMenuVm.AddChild(openWindowListAppMenuItemVm);

            MenuItems.Add(mainMenuVm);
        }

        /// <summary>
        /// Created lazily and cached, so every binding gets the same command instance.
        /// </summary>
        public DelegateCommand RefreshOpenedWindowsCommand
        {
            get
            {
                return _refreshOpenedWindowsCommand ?? (_refreshOpenedWindowsCommand =
                           new DelegateCommand(RefreshOpenedWindows));
            }
        }

        /// <summary>
        /// Read only when entries are created, so changing it affects just the entries built by the
        /// next Fill or refresh.
        /// </summary>
        string _windowType;
        public string WindowType
        {
            get { return _windowType; }
            set { _windowType = value; }
        }

        /// <summary>
        /// Does nothing if the list is not in the tree, for example before Fill has been called.
        /// </summary>
        void RefreshOpenedWindows()
        {
            var appMenuItemVm =
                GetItem<OpenWindowListAppMenuItemVm>(MenuItems);

            if (appMenuItemVm == null)
            {
                return;
            }

            AddToOpenedWindowList(appMenuItemVm);
        }

        void AddToOpenedWindowList(OpenWindowListAppMenuItemVm openWindowList)
        {
            if (openWindowList == null)
            {
                return;
            }
            // Entries are replaced rather than merged, so windows closed since the last call
            // disappear from the list.
            openWindowList.Clear();

            foreach (MenuWindowInfo dictWindow in _operatorFacade.GetOpenedWindows())
            {
                // For example, Number 3 with Title "Alarms" gives the header "3. Alarms".
                var header = string.Format("{0}. {1}", dictWindow.Number, dictWindow.Title);
                // Entries are added without a permission check, so a window that cannot be
                // operated still appears but its command is disabled.
                openWindowList.AddChild(header, dictWindow, _windowType);
            }  
        }

        /// <summary>
        /// Searches depth-first and returns the first node whose runtime type is exactly T
        /// (subclasses do not match), or null if none is found.
        /// </summary>
        T GetItem<T>(IEnumerable<BaseAppMenuItemVm> items) where T : BaseAppMenuItemVm
        {
            foreach (var appMenuItemVm in items)
            {
                if (appMenuItemVm.GetType() == typeof(T))
                {
                    return (T)appMenuItemVm;
                }
                var item = GetItem<T>(appMenuItemVm.MenuItems);
                if (item != null)
                {
                    return item;
                }
            }
            return default(T);
        }

        #endregion
    }
}
