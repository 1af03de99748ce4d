/*
 * Holds the settings screen's child view models, one per main tab, and controls which tab is
 * active and which header is shown. Activate is the one path that switches tabs: it resets the tab
 * being left, activates the chosen one found through GetTab, and copies that tab's child header
 * into SelectedHeaderTabItem through SetHeader. The SelectedIndexTabItem setter sends defined tab
 * indexes to Activate. UpdateUserSecurityOperations recomputes the per-tab availability flags from
 * the current user's rights, and the flags stay at their default false until it is called. A
 * request from the devices configuration view model to open individual settings raises OnView and
 * then switches to that tab.
 */
using DevExpress.Xpf.Mvvm;
using DevExpress.Xpf.Mvvm.Native;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigAlarms;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSync;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigWindows;
using GARVOLIX.ViewModels.DeviceArchive;
using GARVOLIX.ViewModels.Helpers;
using System;

namespace GARVOLIX.ViewModels
{

  /// <summary>
  /// Класс из всех групп конфигурирования
  /// </summary>
  public class AppSettingsViewModel : ViewModelBase, IAppSettingsViewModel
  {
    /// <summary>
    /// Marks that no tab has been activated yet. Activate compares the current index with it to
    /// decide whether a previous tab needs ResetActivate. If an AppSettingTabs member ever had this
    /// value, leaving that tab would skip its reset.
    /// </summary>
    private const int _initSelectedIndexTabItem = 1000;

    #region Поля
    private bool _isSettingAddDevicesAvailable;

    private bool _isSettingConfigureDevicesAvailable;

    private bool _isSettingRolesAvailable;

    private bool _isSettingLocalArchiveAvailable;

    private bool _isSettingAlarmRulesAvailable;

    private bool _isSettingSchedulesAvailable;

    private bool _isSettingConfigSystemAvailable;

    private bool _isSettingConfigWindowsAvailable;

    private bool _isSettingConfigSyncWindowsAvailable;

    private bool _isSettingConfigCellVideoAvailable;


    /// <summary>
    /// Starts at the sentinel, so the first Activate call resets no previous tab.
    /// </summary>
    private int _selectedIndexTabItem = _initSelectedIndexTabItem;
    private string _selectedHeaderTabItem;
    
    /// <summary>
    /// Поиск и конфигурирование устройств
    /// </summary>
    private readonly IAddDeviceViewModel _addDeviceViewModel;
    /// <summary>
    /// Роли пользователей
    /// </summary>
    private readonly IAccountsViewModel _accountsViewModel;
    /// <summary>
    /// Локальный архив
    /// </summary>
    private readonly IArchiveSystemSettingsControlVm _archiveSystemVm;
    /// <summary>
    /// Правила детектора изменений
    /// </summary>
    private readonly IConfigAlarmRuleSettingsVm _configAlarmRuleSettingsVm;
    /// <summary>
    /// Расписания
    /// </summary>
    private readonly ISchedulesViewModel _schedulesViewModel;
    /// <summary>
    /// Конфигурации камер и контроллеров
    /// </summary>
    private readonly IConfigDevicesVm _deviceConfigViewModel;

    /// <summary>
    /// Монитор событий
    /// </summary>
    private readonly IDeviceArchivePlayBackViewModel _deviceArchivePlayBackViewModel;

    /// <summary>
    /// Общие настройки
    /// </summary>
    private readonly IConfigSystemVm _configSystemVm;

    /// <summary>
    /// Интерфейс программы
    /// </summary>
    private readonly IConfigWindowsVm _configWindowsVm;

    /// <summary>
    /// Синхронизация с внешними системами
    /// </summary>
    private readonly IConfigSyncVm _configSyncVm;

    /// <summary>
    /// Настройки клиента
    /// </summary>
    private readonly IConfigClientVm _configClientVm;
    #endregion

    #region   ctor

    public AppSettingsViewModel(
      IAddDeviceViewModel addDeviceViewModel,
      IConfigDevicesVm deviceConfigViewModel,
      IAccountsViewModel accountsViewModel,
      IArchiveSystemSettingsControlVm archiveSystemVm,
      IConfigAlarmRuleSettingsVm configAlarmRuleSettingsVm,
      ISchedulesViewModel schedulesViewModel,
      IDeviceArchivePlayBackViewModel deviceArchivePlayBackViewModel,
      IConfigSystemVm configSystemVm,
      IConfigWindowsVm configWindowsVm,
      IConfigSyncVm configSyncVm,
      IConfigClientVm configClientVm)
    {

      _addDeviceViewModel = addDeviceViewModel;
      _accountsViewModel = accountsViewModel;
      _archiveSystemVm = archiveSystemVm;
      _configAlarmRuleSettingsVm = configAlarmRuleSettingsVm;
      _schedulesViewModel = schedulesViewModel;
      _deviceConfigViewModel = deviceConfigViewModel;
      _deviceArchivePlayBackViewModel = deviceArchivePlayBackViewModel;
      _configSystemVm = configSystemVm;
      _configWindowsVm = configWindowsVm;
      _configSyncVm = configSyncVm;
      _configClientVm = configClientVm;


      // This is the only event this class subscribes to in its constructor. It lets the devices
      // configuration view model bring the whole settings screen forward.
      _deviceConfigViewModel.IndividualSettingsOpen += _deviceConfigViewModel_OnIndividualSettingsOpen;
    }

    private void _deviceConfigViewModel_OnIndividualSettingsOpen(object sender, EventArgs e)
    {
      // The tab switch happens only when something listens to OnView. With no subscriber, the
      // request is ignored and the selected tab stays as it was.
      if (OnView != null)
      {
        // OnView is raised first so the listener can show the settings view. Activate then selects
        // the devices configuration tab on its first child tab.
        OnView(this, EventArgs.Empty);
        Activate(AppSettingTabs.ConfigDevicesVm);
      }
    }

    #endregion

    #region   Обновление доступности вкладок

    public void UpdateUserSecurityOperations()
    {
      // This one flag gates every tab. Only the devices configuration tab adds a further
      // condition.
      bool isSettingsAvailable = UserSecurityOperationsHelper.IsSettingsAvailable;
      // An admin counts as having cameras without their channels being checked. Because ||
      // short-circuits, GetCurrentUser is only called for non-admins.
      bool hasCameras = Client.Helper.CurrentUserHelper.IsCurrentUserAdmin() || Client.Helper.CurrentUserHelper.GetCurrentUser().Channels.Count > 0;
      IsSettingAddDevicesAvailable = isSettingsAvailable;
      // This reads the flag set on the line above, so the two lines must stay in this order.
      // Example: a non-admin user with settings rights and 0 channels gets true for adding devices
      // but false here.
      IsSettingConfigureDevicesAvailable = IsSettingAddDevicesAvailable && hasCameras;
      IsSettingRolesAvailable = isSettingsAvailable;
      IsSettingLocalArchiveAvailable = isSettingsAvailable;
      IsSettingAlarmRulesAvailable = isSettingsAvailable;
      IsSettingSchedulesAvailable = isSettingsAvailable;
      IsSettingConfigSystemAvailable = isSettingsAvailable;
      IsSettingConfigWindowsAvailable = isSettingsAvailable;
      IsSettingConfigSyncWindowsAvailable = isSettingsAvailable;
      IsSettingConfigCellVideoAvailable = isSettingsAvailable;
    }

    /// <summary>
    ///   Доступность настроек для Добавления устройств
    /// </summary>
    public bool IsSettingAddDevicesAvailable
    {
      get { return _isSettingAddDevicesAvailable; }
      // The setter is private, so only UpdateUserSecurityOperations changes the flag.
      // PropertyChanged is raised on every assignment, even when the value is the same. The other
      // availability flags below follow the same pattern.
      private set
      {
        _isSettingAddDevicesAvailable = value;
        RaisePropertyChanged(() => IsSettingAddDevicesAvailable);
      }
    }

    /// <summary>
    ///   Доступность настроек для конфигурирования камер и контроллеров
    /// </summary>
    public bool IsSettingConfigureDevicesAvailable
    {
      get { return _isSettingConfigureDevicesAvailable; }
      private set
      {
        _isSettingConfigureDevicesAvailable = value;
        RaisePropertyChanged(() => IsSettingConfigureDevicesAvailable);
      }
    }

    /// <summary>
    ///   Доступность настроек для ролей пользователей
    /// </summary>
    public bool IsSettingRolesAvailable
    {
      get { return _isSettingRolesAvailable; }
      private set
      {
        _isSettingRolesAvailable = value;
        RaisePropertyChanged(() => IsSettingRolesAvailable);
      }
    }

    /// <summary>
    ///   Доступность настроек для локального архива
    /// </summary>
    public bool IsSettingLocalArchiveAvailable
    {
      get { return _isSettingLocalArchiveAvailable; }
      private set
      {
        _isSettingLocalArchiveAvailable = value;
        RaisePropertyChanged(() => IsSettingLocalArchiveAvailable);
      }
    }

    /// <summary>
    ///   Доступность настроек для правил оповещения
    /// </summary>
    public bool IsSettingAlarmRulesAvailable
    {
      get { return _isSettingAlarmRulesAvailable; }
      private set
      {
        _isSettingAlarmRulesAvailable = value;
        RaisePropertyChanged(() => IsSettingAlarmRulesAvailable);
      }
    }

    /// <summary>
    /// Доступность настроек для расписаний 
    /// </summary>
    public bool IsSettingSchedulesAvailable
    {
      get { return _isSettingSchedulesAvailable; }
      private set
      {
        _isSettingSchedulesAvailable = value;
        RaisePropertyChanged(() => IsSettingSchedulesAvailable);
      }
    }

    /// <summary>
    /// Доступность настроек для общих настроек
    /// </summary>
    public bool IsSettingConfigSystemAvailable
    {
      get { return _isSettingConfigSystemAvailable; }
      private set
      {
        _isSettingConfigSystemAvailable = value;
        RaisePropertyChanged(() => IsSettingConfigSystemAvailable);
      }
    }

    /// <summary>
    /// Доступность настроек для интерфейса программы 
    /// </summary>
    public bool IsSettingConfigWindowsAvailable
    {
      get { return _isSettingConfigWindowsAvailable; }
      private set
      {
        _isSettingConfigWindowsAvailable = value;
        RaisePropertyChanged(() => IsSettingConfigWindowsAvailable);
      }
    }

    /// <summary>
    /// Доступность настроек для синхронизации с внешними системами
    /// </summary>
    public bool IsSettingConfigSyncWindowsAvailable
    {
      get { return _isSettingConfigSyncWindowsAvailable; }
      private set
      {
        _isSettingConfigSyncWindowsAvailable = value;
        RaisePropertyChanged(() => IsSettingConfigSyncWindowsAvailable);
      }
    }

    /// <summary>
    /// Доступность настроек для настроек клиента
    /// </summary>
    public bool IsSettingConfigCellVideoAvailable
    {
      get { return _isSettingConfigCellVideoAvailable; }
      private set
      {
        _isSettingConfigCellVideoAvailable = value;
        RaisePropertyChanged(() => IsSettingConfigCellVideoAvailable);
      }
    }


    #endregion

    /// <summary>
    ///   Выбранный пункт главного меню. A tab chosen by its header is activated as the menu's
    ///   Activate does (the previous tab reset, the chosen one initialised on its first child tab).
    /// </summary>
    public int SelectedIndexTabItem
    {
      get { return _selectedIndexTabItem; }
      set
      {
        // A new index that names an AppSettingTabs member is handed to Activate. Activate writes
        // the backing field and raises the change itself, so the setter returns here and does not
        // repeat either step.
        if (value != _selectedIndexTabItem && Enum.IsDefined(typeof(AppSettingTabs), value))
        {
          Activate((AppSettingTabs)value);
          return;
        }
        // The same index, or one no enum member defines (such as the sentinel), is stored as
        // given. No tab is reset or activated, and PropertyChanged is still raised.
        _selectedIndexTabItem = value;
        RaisePropertyChanged(() => SelectedIndexTabItem);
      }
    } 

    /// <summary>
    ///   Заголовок выбранного пункт главного меню с учетом текущей дочерней вкладки
    /// </summary>
    public string SelectedHeaderTabItem
    {
      get { return _selectedHeaderTabItem; }
      set
      {
        _selectedHeaderTabItem = value;
        RaisePropertyChanged(() => SelectedHeaderTabItem);
      }
    }

    /// <summary>
    /// Поиск и конфигурирование устройств
    /// </summary>
    public IAddDeviceViewModel AddDeviceViewModel
    {
      get { return _addDeviceViewModel; }
    }

    /// <summary>
    ///   Роли пользователей
    /// </summary>
    public IAccountsViewModel AccountsViewModel
    {
      get { return _accountsViewModel; }
    }

    /// <summary>
    ///   Локальный архив
    /// </summary>
    public IArchiveSystemSettingsControlVm ArchiveSystemVm
    {
      get { return _archiveSystemVm; }
    }

    /// <summary>
    ///   Правила детектора изменений
    /// </summary>
    public IConfigAlarmRuleSettingsVm ConfigAlarmRuleSettingsVm
    {
      get { return _configAlarmRuleSettingsVm; }
    }

    /// <summary>
    ///   Расписания
    /// </summary>
    public ISchedulesViewModel SchedulesViewModel
    {
      get { return _schedulesViewModel; }
    }

    /// <summary>
    ///   Конфигурации камер и контроллеров
    /// </summary>
    public IConfigDevicesVm DeviceConfigViewModel
    {
      get { return _deviceConfigViewModel; }
    }

    /// <summary>
    ///   Монитор событий
    /// </summary>
    public IDeviceArchivePlayBackViewModel DeviceArchivePlayBackViewModel
    {
      get { return _deviceArchivePlayBackViewModel; }
    }

    /// <summary>
    /// Общие настройки
    /// </summary>
    public IConfigSystemVm ConfigSystemVm
    {
      get { return _configSystemVm; }
    }

    /// <summary>
    /// Интерфейс программы
    /// </summary>
    public IConfigWindowsVm ConfigWindowsVm
    {
      get { return _configWindowsVm; }
    }

    /// <summary>
    /// Синхронизация с внешними системами
    /// </summary>
    public IConfigSyncVm ConfigSyncVm
    {
      get { return _configSyncVm; }
    }

    /// <summary>
    /// Настройки клиента
    /// </summary>
    public IConfigClientVm ConfigClientVm
    {
      get { return _configClientVm; }
    }


    /// <summary>
    /// Активация вкладки
    /// </summary>
    /// <param name="mainTab">главная вкладка</param>
    /// <param name="childIndexTab">индекс дочерней вкладки</param>
    public void Activate(AppSettingTabs mainTab, int childIndexTab = 0)
    {
      // The enum value doubles as the tab index stored in SelectedIndexTabItem.
      int indexTab = (int) mainTab;
      // The tab being left is reset only if a tab was activated before and it differs from the
      // target. Activating the current tab again skips the reset but still calls tab.Activate
      // below.
      if (SelectedIndexTabItem != _initSelectedIndexTabItem && SelectedIndexTabItem!=indexTab)
      {
        // The current index is cast back to the enum, so GetTab throws if the stored index is one
        // that GetTab has no case for.
        var currentTab = GetTab((AppSettingTabs)SelectedIndexTabItem);
        currentTab.ResetActivate();
      }
      // The backing field is written directly rather than through the property setter, because the
      // setter would call Activate again for a new defined index.
      _selectedIndexTabItem = indexTab;
      RaisePropertyChanged(() => SelectedIndexTabItem);
      var tab = GetTab(mainTab);
      // childIndexTab defaults to 0, so callers that pass no index open the tab's first child tab.
      tab.Activate(childIndexTab);
      // Shows the header the tab chose during its own Activate.
      SetHeader(tab.SelectedTabItemHeader);
      // A new handler is added on each Activate call. It keeps the header in step when the user
      // changes child tabs inside this tab.
      tab.OnSelectedTabItemHeaderChanged += (sender, args) => SetHeader(tab.SelectedTabItemHeader);
    }

    /// <summary>
    /// Raised only from the individual-settings handler, just before the devices configuration tab
    /// is activated.
    /// </summary>
    public event EventHandler OnView;

    /// <summary>
    /// Получить вкладку
    /// </summary>
    /// <param name="mainTab">главная</param>
    /// <returns></returns>
    private ITabMain GetTab(AppSettingTabs mainTab)
    {
      // Maps each tab enum value to the child view model that implements ITabMain.
      // DeviceArchivePlayBackViewModel has no case, so it cannot be activated as a tab.
      switch (mainTab)
      {
        case AppSettingTabs.AddDeviceVm:
          return AddDeviceViewModel;
        case AppSettingTabs.ConfigDevicesVm:
          return DeviceConfigViewModel;
        case AppSettingTabs.AccountsVm:
          return AccountsViewModel;
        case AppSettingTabs.ArchiveSystemSettingsControlVm:
          return ArchiveSystemVm;
        case AppSettingTabs.ConfigAlarmRuleSettingsVm:
          return ConfigAlarmRuleSettingsVm;
        case AppSettingTabs.SchedulesViewModel:
          return SchedulesViewModel;
        case AppSettingTabs.ConfigSystemVm:
          return ConfigSystemVm;
        case AppSettingTabs.ConfigWindowsVm:
          return ConfigWindowsVm;
        case AppSettingTabs.ConfigSyncVm:
          return ConfigSyncVm;
        case AppSettingTabs.ConfigClientVm:
          return ConfigClientVm;
          
      }
      // Reached for any enum value without a case above, including a value cast from an undefined
      // integer.
      throw new NotImplementedException();
    }

    private void SetHeader(string childTabHeader)
    {
      // The child header is inserted into the formatted resource string, so the screen header
      // names the current child tab.
      SelectedHeaderTabItem = string.Format(Resources.AppSettingsViewModel_Header, childTabHeader);
    }
  }
}
