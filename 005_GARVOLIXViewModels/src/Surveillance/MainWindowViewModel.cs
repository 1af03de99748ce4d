using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Restart;
using GARVOLIX.ViewModels.SoundPlayer;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Модель главного окна оператора: права текущего пользователя, сетка просмотра, смена
    /// пользователя и блокировка, потеря сервера конфигурации, окна и звуки тревожных триггеров.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel, IEventConsumer
    {
        private readonly ISurveillanceOnlineVm _surveillanceVm;
        private readonly IAppSettingsViewModel _appSettingsViewModel;
        private readonly IBlockService _blockService;
        private readonly IArchiveVm _archiveVm;
        private readonly ICurrentUserControlVm _currentUserControlVm;

        private readonly EventSubscription _eventSubscription;
        // The configuration server is checked each second, as the restart window does.
        private readonly Timer _serverTimer = new Timer(1000);
        private bool _isServerActive = true;
        private bool _isClosed;
        private bool _isCheckedAppSettingsView;

        private DelegateCommand _changeUserCommand;
        private DelegateCommand _blockCommand;

        public MainWindowViewModel(ISurveillanceOnlineVm surveillanceVm, IAppSettingsViewModel appSettingsViewModel,
            IBlockService blockService, IArchiveVm archiveVm, ICurrentUserControlVm currentUserControlVm)
        {
            _surveillanceVm = surveillanceVm;
            _appSettingsViewModel = appSettingsViewModel;
            _blockService = blockService;
            _archiveVm = archiveVm;
            _currentUserControlVm = currentUserControlVm;

            // The player asks for its own window when it is maximized.
            _archiveVm.OpenWindow += ArchiveVm_OpenWindow;
            _eventSubscription = EventProducer.Instance.Subscribe(this);

            _serverTimer.AutoReset = true;
            _serverTimer.Elapsed += ServerTimer_Elapsed;
            _serverTimer.Start();
        }

        #region Properties

        public string CurrentUsername
        {
            get { return CurrentUserHelper.GetCurrentLogin(); }
        }

        public bool IsSettingsAvailable
        {
            get { return UserSecurityOperationsHelper.IsSettingsAvailable; }
        }

        public bool IsWindowControlAvailable
        {
            get { return UserSecurityOperationsHelper.IsWindowControlAvailable; }
        }

        public bool IsSurveillanceEditAvailable
        {
            get { return UserSecurityOperationsHelper.IsSurveillanceEditAvailable; }
        }

        public bool IsOnlineAvailable
        {
            get { return UserSecurityOperationsHelper.IsOnlineAvailable; }
        }

        /// <summary>
        /// No security operation of its own governs the event journal: it goes with the settings right.
        /// </summary>
        public bool IsSystemLogAvailable
        {
            get { return UserSecurityOperationsHelper.IsSettingsAvailable; }
        }

        public bool IsArchiveAvailable
        {
            get { return UserSecurityOperationsHelper.IsArchiveAvailable; }
        }

        /// <summary>
        /// The settings toggle of the main window: checking it asks the window to open the settings.
        /// </summary>
        public bool IsCheckedAppSettingsView
        {
            get { return _isCheckedAppSettingsView; }
            set
            {
                if (_isCheckedAppSettingsView == value)
                    return;
                _isCheckedAppSettingsView = value;
                RaisePropertyChanged("IsCheckedAppSettingsView");
                if (value)
                    RaiseEvent(OnOpenSettingsWindow);
            }
        }

        public ISurveillanceOnlineVm SurveillanceVm
        {
            get { return _surveillanceVm; }
        }

        public IAppSettingsViewModel AppSettingsViewModel
        {
            get { return _appSettingsViewModel; }
        }

        public IBlockService BlockService
        {
            get { return _blockService; }
        }

        public IArchiveVm ArchiveVm
        {
            get { return _archiveVm; }
        }

        public ICurrentUserControlVm CurrentUserControlVm
        {
            get { return _currentUserControlVm; }
        }

        public DelegateCommand ChangeUserCommand
        {
            get { return _changeUserCommand ?? (_changeUserCommand = new DelegateCommand(() => RaiseEvent(OnUserChanged), true)); }
        }

        public DelegateCommand BlockCommand
        {
            get { return _blockCommand ?? (_blockCommand = new DelegateCommand(Block, true)); }
        }

        #endregion

        #region Events

        public event EventHandler<PlayerOpenWindowEventArgs> OnPlayerOpenWindowEvent;
        public event EventHandler ActivateOnEvent;
        public event EventHandler OnUserRemove;
        public event EventHandler OnUserChanged;
        public event EventHandler OnBlocking;
        public event EventHandler<RestartWindowCloseEventArgs> OnRestartApplication;
        public event EventHandler<SurveillanceWindowEventArgs> OnWindowRefresh;
        public event EventHandler OnOpenPlayerWindow;
        public event EventHandler OnOpenSettingsWindow;

        #endregion

        #region Methods

        /// <summary>
        /// Loads the current user's grids and tree, opens the grid the user left in the main window
        /// (the default one when none), places the main window where that user left it and opens
        /// again the surveillance windows he left open.
        /// </summary>
        public void Initialization()
        {
            _surveillanceVm.InitializeUser();

            var savedWindows = clWindowProperties.GetWindowProperties();
            var mainWindowProperties = savedWindows.FirstOrDefault(wp => wp.WindowType == WindowType.MainWindow);
            if (_surveillanceVm.SelectedSurveillance == null)
            {
                var grid = (mainWindowProperties != null ? mainWindowProperties.Surveillance : null)
                           ?? clSurvGrid.GetDefaultSurvGrid();
                // The list box shows the grid the panel opens, as on a new login.
                _surveillanceVm.SavedGridsListBoxVm.SelectedSurvGrid = grid;
                _surveillanceVm.Initialization(grid);
            }

            // The settings tabs follow the rights of the user who has just logged in.
            _appSettingsViewModel.UpdateUserSecurityOperations();
            RaisePropertyChanged("CurrentUsername");
            RaisePropertyChanged("IsSettingsAvailable");
            RaisePropertyChanged("IsWindowControlAvailable");
            RaisePropertyChanged("IsSurveillanceEditAvailable");
            RaisePropertyChanged("IsOnlineAvailable");
            RaisePropertyChanged("IsSystemLogAvailable");
            RaisePropertyChanged("IsArchiveAvailable");

            if (mainWindowProperties != null)
            {
                var handler = OnWindowRefresh;
                if (handler != null)
                    handler(this, new SurveillanceWindowEventArgs(_surveillanceVm, mainWindowProperties));
            }
            SurveillanceWindowState.Instance.Open(savedWindows, CreateSurveillanceVm);
        }

        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // A close another handler cancelled keeps the window and its model alive.
            if (e.Cancel)
                return;
            Close();
        }

        public void Close()
        {
            if (_isClosed)
                return;
            _isClosed = true;

            _serverTimer.Elapsed -= ServerTimer_Elapsed;
            _serverTimer.Stop();
            _eventSubscription.Dispose();
            _archiveVm.OpenWindow -= ArchiveVm_OpenWindow;
            _surveillanceVm.Dispose();
        }

        public void ActivateWindowOnEvent()
        {
            RaiseEvent(ActivateOnEvent);
        }

        /// <summary>
        /// The open windows of the current user: the main window's entry (its bounds, state, monitor
        /// and the grid it shows), then each surveillance window's.
        /// </summary>
        public List<clWindowProperties> GetOpenedWindowsProperties(double left, double top, double width, double height,
            System.Windows.WindowState windowState, int monitorNumber)
        {
            var selectedSurveillance = _surveillanceVm.SelectedSurveillance;
            var mainWindowProperties = new clWindowProperties
            {
                UserGuid = CurrentUserHelper.GetCurrentUserGuid(),
                WindowType = WindowType.MainWindow,
                Left = (float)left,
                Top = (float)top,
                Width = (float)width,
                Height = (float)height,
                WindowState = (int)windowState,
                MonitorNumber = monitorNumber,
                Surveillance = selectedSurveillance
            };
            if (selectedSurveillance != null)
            {
                mainWindowProperties.SurveillanceGridGuid = selectedSurveillance.Guid;
            }
            var windowsProperties = new List<clWindowProperties> { mainWindowProperties };
            windowsProperties.AddRange(SurveillanceWindowState.Instance.GetWindowsProperties(mainWindowProperties.UserGuid));
            return windowsProperties;
        }

        #endregion

        #region IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<UserChanged>(UserChangedExecute, true);
            eventData.Consume<OpenWindowEvent>(OpenWindowExecute, true);
            eventData.Consume<PlaySoundEvent>(PlaySoundExecute);
        }

        /// <summary>
        /// Only the current user's deletion concerns the main window: it asks for another login.
        /// </summary>
        private void UserChangedExecute(UserChanged eventData)
        {
            if (eventData.User == null || !eventData.User.IsDeleted)
                return;
            if (eventData.User.Guid != CurrentUserHelper.GetCurrentUserGuid())
                return;
            RaiseEvent(OnUserRemove);
        }

        /// <summary>
        /// An alarm's open-window trigger: a new surveillance window with the trigger's grid, on its
        /// monitor, opened by the main window as a saved one is.
        /// </summary>
        private void OpenWindowExecute(OpenWindowEvent eventData)
        {
            if (!IsForThisWorkplace(eventData.Parameter))
                return;
            SurveillanceWindowState.Instance.Add(CreateSurveillanceVm(), new clWindowProperties
            {
                WindowType = WindowType.SurveillanceWindow,
                WindowState = (int)System.Windows.WindowState.Maximized,
                MonitorNumber = eventData.Parameter.Monitor,
                Surveillance = new clSurvGrid(eventData.SurvGrid)
            });
        }

        private void PlaySoundExecute(PlaySoundEvent eventData)
        {
            if (IsForThisWorkplace(eventData.Parameter))
                IoCServiceViewModels.Instance.Get<ISoundPlayer>().PlayPresetSound(eventData.PresetNumber, eventData.Parameter.Duration);
        }

        /// <summary>
        /// The server sends a trigger's event to every client: it acts on the workplaces its
        /// parameters name by address, for the users they name or for all of them.
        /// </summary>
        internal static bool IsForThisWorkplace(MarshalTriggerOnClientParameters parameters)
        {
            return parameters != null && parameters.Ips.Contains(ClientParameters.IP)
                   && (parameters.IsAllLogin || parameters.Logins.Contains(CurrentUserHelper.GetCurrentLogin()));
        }

        #endregion

        #region Private

        /// <summary>
        /// The view model of a surveillance window opened again or by an alarm: a new one, for the
        /// user logged in.
        /// </summary>
        private static ISurveillanceOnlineVm CreateSurveillanceVm()
        {
            var surveillanceVm = IoCServiceViewModels.Instance.Get<ISurveillanceOnlineVm>();
            surveillanceVm.InitializeUser();
            return surveillanceVm;
        }

        private void Block()
        {
            _blockService.Block();
            RaiseEvent(OnBlocking);
        }

        private void ArchiveVm_OpenWindow(object sender, EventArgs e)
        {
            RaiseEvent(OnOpenPlayerWindow);
        }

        /// <summary>
        /// Losing the configuration server asks the window for the restart dialog, once per loss.
        /// The timer ticks on a pool thread; the window builds the dialog in its handler, so the
        /// event is raised on the UI thread.
        /// </summary>
        private void ServerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var server = ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
            // Until discovery knows the configuration server there is nothing to lose.
            if (server == null)
                return;
            var isActive = server.IsActive;
            var wasActive = _isServerActive;
            _isServerActive = isActive;
            if (wasActive && !isActive)
            {
                var handler = OnRestartApplication;
                if (handler != null)
                    DispatcherHelper.CheckBeginInvokeOnUI(() => handler(this, new RestartWindowCloseEventArgs(true)), false);
            }
        }

        private void RaiseEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
