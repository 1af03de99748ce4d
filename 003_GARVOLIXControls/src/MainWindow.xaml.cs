/*
 * Runs the operator's main shell window. It hosts the surveillance, settings and archive tabs, and
 * it tracks the auxiliary windows (system log, alarm, session log and surveillance windows)
 * through the shared OpenedWindowsList. The block service gates all input, so every window needs
 * re-authorization while blocked. The constructor wires view-model and player-helper events,
 * applies saved geometry and starts the external player, and Loaded creates the auxiliary windows
 * before initializing the view model. User change and blocking both run through UserChanged, which
 * saves the layout, hides the windows, stops the player and shows the authorization dialog; a
 * different login then triggers a full reinitialization. Closing needs confirmation and is refused
 * while blocked, and a restart either relaunches the executable or shows a restart dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors.Helpers;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.Controls.AlarmWindow;
using GARVOLIX.Controls.Autorization;
using GARVOLIX.Controls.Configs;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.Controls.Restart;
using GARVOLIX.Controls.Surveillance;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.SystemLog;
using GARVOLIX.Controls.Tasks;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.TaskClient;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Restart;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using GARVOLIXApplication.Views.Archive;

namespace GARVOLIX.Controls
{
    public partial class MainWindow : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Becomes true only after closing is confirmed and the window is not blocked;
        /// windowPlayerHelper_OnClosed checks it so that the player exiting during shutdown does
        /// not reset OpenLocalArchiveButton.
        /// </summary>
        private bool _closingApplication;
        private bool _isEnableWindowsOpen;

        /// <summary>
        /// True while OpenedWindowsList holds at least one entry; RefreshIsEnableWindowsOpen
        /// recomputes it and the setter raises PropertyChanged for bindings on this window.
        /// </summary>
        public bool IsEnableWindowsOpen
        {
            get { return _isEnableWindowsOpen; }
            set
            {
                _isEnableWindowsOpen = value;
                RaisePropertyChanged("IsEnableWindowsOpen");
            }
        }
        private readonly ISystemLogVm _systemLogVm;
        private readonly IAlarmWindowVm _alarmWindowVm;
        private readonly IBlockService _blockService;
        private SystemLogWindow _systemLogView;
        private AlarmWindowWindow _alarmWindowWindow;
        private SessionLogWindow _sessionLogWindow;
        private readonly IMainWindowViewModel _windowViewModel;
        private readonly ISessionLogVm _sessionSystemLogVm;
        private ArchiveWindow _archiveWindow;
        /// <summary>
        /// Singleton holding saved window states; its OnAddSurveillance event is the path by which
        /// new SurveillanceWindow instances get created in this class.
        /// </summary>
        private readonly SurveillanceWindowState _windowState = SurveillanceWindowState.Instance;
        private readonly WindowPlayerHelper _windowPlayerHelper;
        /// <summary>
        /// Holds the result of the last authorization dialog shown by UserChanged;
        /// windowViewModel_OnBlocking reads it immediately after UserChanged returns.
        /// </summary>
        private bool _lastLogonSucceeded;

        public MainWindow(IMainWindowViewModel windowViewModel, ISystemLogVm systemLogVm, IAlarmWindowVm alarmWindowVm, IBlockService blockService, ISessionLogVm sessionSystemLogVm)
        {
            InitializeComponent();
            try
            {
                // These input hooks are attached before anything else, so every mouse press, key
                // press and resize on the main window passes the block check; the same three hooks
                // go on each auxiliary window.
                PreviewMouseDown += Window_CheckBlocking;
                PreviewKeyDown += Window_CheckBlocking;
                SizeChanged += Window_CheckBlocking;

                DataContext = windowViewModel;
                _systemLogVm = systemLogVm;
                _sessionSystemLogVm = sessionSystemLogVm;
                _alarmWindowVm = alarmWindowVm;
                _blockService = blockService;
                _windowViewModel = windowViewModel;

                _windowPlayerHelper = WindowPlayerHelper.Instance;

                Loaded += MainWindow_Loaded;
                // The list view shows the shared collection directly; Window_OnActivated keeps its
                // selection on the window that was activated last.
                WindowListView.ItemsSource = OpenedWindowsList.Instance.OpenedWindows;
                // Sets the initial value, because windows may already be in the shared list before
                // this window exists.
                RefreshIsEnableWindowsOpen();
                // Applies the saved main-window geometry, or maximizes when none is stored, before
                // the window is shown.
                InitializeMainWindow();
                Closing += windowViewModel.OnWindowClosing;
                windowViewModel.ActivateOnEvent += windowViewModel_ActivateOnEvent;
                windowViewModel.OpenPlayerWindow += windowViewModel_OpenPlayerWindow;
                windowViewModel.OnPlayerOpenWindowEvent += windowViewModel_OnPlayerOpenWindowEvent;
                windowViewModel.OnUserRemove += windowViewModel_OnUserRemove;
                windowViewModel.OnUserChanged += windowViewModel_OnUserChanged;
                windowViewModel.OnBlocking += windowViewModel_OnBlocking;
                windowViewModel.OnWindowRefresh += WindowViewModel_OnWindowRefresh;
                windowViewModel.OnRestartApplication += WindowViewModel_OnRestartApplication;
                _windowPlayerHelper.OnChangedState += windowPlayerHelper_OnChangedState;
                _windowPlayerHelper.OnClosed += windowPlayerHelper_OnClosed;
                _windowState.OnAddSurveillance += OnAddSurveillance;
                
                    
                OpenedWindowsList.Instance.OnChangedState += OpenedWindowsList_OnChangedState;

                // Starts the player at construction with the same arguments ToggleAllWindows uses
                // when it shows the windows again; the archive button and channel requests pass
                // false as the last argument.
                _windowPlayerHelper.StartProccess(true, null, true);
            }
            catch (Exception ex)
            {
                // Errors during wiring are reported through MessageBoxTask and not rethrown, so
                // construction still completes.
                MessageBoxTask.RunTask(ex.Message, false);
            }
        }

        #endregion

        #region Additional window
        #region Events
        public void OpenedWindowsList_OnChangedState(object sender, EventArgs e)
        {
            RefreshIsEnableWindowsOpen();
        }

        private void Window_OnActivated(object sender, EventArgs eventArgs)
        {
            // Selects the list entry that belongs to the activated window; a sender that is not a
            // Window reaches Get as null.
            WindowListView.SelectedItem = OpenedWindowsList.Instance.Get(sender as Window);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Takes the window out of the shared list; the same handler serves real Closed events
            // and CloseEmulated from reusable windows.
            OpenedWindowsList.Instance.Remove(sender as Window);
        }
        #endregion
        #region ButtonClick
        private void SurveillanceViewRadioButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Index 0 is the surveillance tab; the tree toggle starts checked only when online
            // view is available and is shown only on this tab.
            CurrentViewTabControl.SelectedIndex = 0;
            TreeShowButton.IsChecked = _windowViewModel.IsOnlineAvailable;
            TreeShowButton.Visibility = Visibility.Visible;
        }

        private void AppSettingsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Index 1 is the settings tab; the add-device view model is initialized again on every
            // visit.
            CurrentViewTabControl.SelectedIndex = 1;

            IoCServiceViewModels.Instance.Get<IAddDeviceViewModel>().Initialization();

            TreeShowButton.Visibility = Visibility.Hidden;
        }

        private void WindowList_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The selection is read first, then cleared, so picking the same entry again still
            // counts as a change; the dropdown is closed and mouse capture released before the
            // window is activated.
            var windowInfo = WindowListView.SelectedItem as WindowInfo;

            WindowListView.SelectedIndex = -1;
            WindowsDownButton.IsOpen = false;
            WindowsDownButton.ReleaseMouseCapture();
            if (windowInfo != null) // ListBox Repeatable items bug
                windowInfo.Activate();
        }

        private void OpenDeviceArchiveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Index 2 is the archive tab, which, like settings, hides the tree toggle.
            CurrentViewTabControl.SelectedIndex = 2;
            TreeShowButton.Visibility = Visibility.Hidden;
        }
        private void btnProcessView_OnClick(object sender, RoutedEventArgs e)
        {
            // Each click creates a new TaskWindow that is not added to OpenedWindowsList.
            var tasksProcessView = new TaskWindow();
            tasksProcessView.Show();
        }
        #endregion
        #region Blocking
        private void Window_CheckBlocking(object sender, RoutedEventArgs e)
        {
            // The authorization dialog is shown only while blocked. Whether or not it succeeds,
            // the event is marked handled so the click or key press that triggered it does not
            // also act on the window.
            if (_blockService.IsBlocked)
            {
                if (ShowAutorizationWindow())
                    _blockService.UnBlock();
                e.Handled = true;
            }
        }
        #endregion
        #endregion

        #region Restart
        private void WindowViewModel_OnRestartApplication(object sender, RestartWindowCloseEventArgs eventArgs)
        {
            // Only one restart dialog at a time: a second request while _restartWindow is set is
            // ignored.
            if (_restartWindow != null)
                return;
            if (eventArgs.IsRestart)
            {
                RestartApplication(eventArgs.IsRestart);
            }
            else
            {
                // The dialog's close event carries the user's choice into RestartApplication,
                // which either restarts or closes and clears _restartWindow.
                var restartWindowVm = IoCServiceViewModels.Instance.Get<IRestartWindowVm>();
                restartWindowVm.OnClose += restartWindowVm_OnClose;
                
                _restartWindow = new RestartWindow
                                     {
                                         DataContext = restartWindowVm,
                                         Owner = this,
                                         Topmost = true,
                                         ShowInTaskbar =  false

                                     };
                // Modal, so this handler does not return until RestartApplication closes the
                // dialog.
                _restartWindow.ShowDialog();
            }
        }

        private void restartWindowVm_OnClose(object sender, RestartWindowCloseEventArgs e)
        {
            RestartApplication(e.IsRestart);
        }
        #endregion

        #region Events
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each auxiliary window is created once with this window as Owner and then reused;
                // elsewhere they are shown, hidden or activated but not recreated.
                _systemLogView = new SystemLogWindow(_systemLogVm) { Owner = this };
                _systemLogView.Activated += Window_OnActivated;
                _systemLogView.PreviewMouseDown += Window_CheckBlocking;
                _systemLogView.PreviewKeyDown += Window_CheckBlocking;
                _systemLogView.SizeChanged += Window_CheckBlocking;

                _alarmWindowWindow = new AlarmWindowWindow(_alarmWindowVm) { Owner = this };
                _alarmWindowWindow.CloseEmulated += Window_Closed;
                // A new alarm message adds the alarm window to the shared list, so it appears in
                // the window list even before the user opens it.
                _alarmWindowVm.NewMessage += AlarmWindowVmOnNewMessage;
                _alarmWindowWindow.PreviewMouseDown += Window_CheckBlocking;
                _alarmWindowWindow.PreviewKeyDown += Window_CheckBlocking;
                _alarmWindowWindow.SizeChanged += Window_CheckBlocking;

                _sessionLogWindow = new SessionLogWindow { Owner = this, DataContext = _sessionSystemLogVm };
                _sessionLogWindow.CloseEmulated += Window_Closed;
                _sessionLogWindow.Activated += Window_OnActivated;
                _sessionLogWindow.PreviewMouseDown += Window_CheckBlocking;
                _sessionLogWindow.PreviewKeyDown += Window_CheckBlocking;
                _sessionLogWindow.SizeChanged += Window_CheckBlocking;
                
                // Runs last, after all three auxiliary windows and their hooks exist.
                _windowViewModel.Initialization();
            }
            catch (Exception ex)
            {
                MessageBoxTask.RunTask(ex.Message,false);
            }
        }

        private void MainWindow_OnClosingWindow(object sender, CancelEventArgs e)
        {
            // The confirmation dialog is shown first, even while blocked.
            var closeWindow = new CloseWindow
            {
                Owner = Application.Current.MainWindow,
                Topmost = true
            };
            var closeResult = closeWindow.ShowDialog();
            // ShowDialog returns bool?, so only an explicit false cancels; a null result continues
            // to the block check.
            if (closeResult == false)
            {
                e.Cancel = true;
                return;
            }
            // While blocked, closing is always cancelled; this is what keeps the block in place
            // when UserChanged calls Close after a failed logon.
            if (!_blockService.IsBlocked)
            {
                // The flag is set before the player is killed, so the player's closed event is
                // ignored during shutdown.
                _closingApplication = true;
                SaveWindowsProperties();
                _windowViewModel.Close();
                // Kill Player Process.
                _windowPlayerHelper.KillProccess();
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void AlarmWindowVmOnNewMessage(object sender, EventArgs eventArgs)
        {
            OpenedWindowsList.Instance.Add(_alarmWindowWindow);
            RefreshIsEnableWindowsOpen();
        }

        private void AlarmWindow_OnClick(object sender, RoutedEventArgs e)
        {
            // Settings are reset and IsOpenHandle is set before the window is registered and
            // activated.
            _alarmWindowWindow.ResetSettings();
            _alarmWindowWindow.IsOpenHandle = true;
            OpenedWindowsList.Instance.Add(_alarmWindowWindow);
            WindowInfo.ActivateWindow(_alarmWindowWindow);
            RefreshIsEnableWindowsOpen();
        }

        private void ArchivePlayerButton_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as ToggleButton;
            if (btn == null)
                return;
            // IsChecked is bool?, so an indeterminate button state is passed through to
            // StartProccess as null.
            _windowPlayerHelper.StartProccess(btn.IsChecked, null, false);
        }

        private void windowPlayerHelper_OnChangedState(object sender, EventArgs e)
        {
            RefreshIsEnableWindowsOpen();
        }

        private void windowPlayerHelper_OnClosed(object sender, EventArgs e)
        {
            if (_closingApplication)
                return;
            // The reset runs through DispatcherHelper so it reaches the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                OpenLocalArchiveButton.IsChecked = false;
            });
        }

        private void windowViewModel_OnPlayerOpenWindowEvent(object sender, PlayerOpenWindowEventArgs e)
        {
            // Starts the player for the channel carried by the event.
            _windowPlayerHelper.StartProccess(true, e.Channel, false);
        }

        private void SessionLogs_OnClick(object sender, RoutedEventArgs e)
        {
            // The session log view model is initialized on every open, so the window shows current
            // data.
            _sessionSystemLogVm.Initialization();
            OpenedWindowsList.Instance.Add(_sessionLogWindow);
            WindowInfo.ActivateWindow(_sessionLogWindow);
            RefreshIsEnableWindowsOpen();
        }

        private void windowViewModel_ActivateOnEvent(object sender, EventArgs e)
        {
            // Restores the window only when it is initialized, the alarm view model reports IsShow
            // and the window is minimized; it restores to Maximized, not Normal.
            if (IsInitialized && _alarmWindowVm.IsShow && WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Maximized;
                Activate();
            }
        }

        private void windowViewModel_ClosePlayerWindow(object sender, EventArgs e)
        {
            // Closes the archive window that was opened last and marks the embedded player view
            // model visible again.
            _archiveWindow.Close();
            _windowViewModel.ArchiveVm.PlayerVm.IsVisible = true;
        }

        private void windowViewModel_OpenPlayerWindow(object sender, EventArgs e)
        {
            // Each open creates a new player view model subscription and a new ArchiveWindow, and
            // it replaces the _archiveWindow reference.
            var playerWindowViewModel = IoCServiceViewModels.Instance.Get<IPlayerWindowVm>();
            playerWindowViewModel.CloseWindow += windowViewModel_ClosePlayerWindow;

            _archiveWindow = new ArchiveWindow
                                 {
                                     DataContext = playerWindowViewModel,
                                     Owner = this
                                 };
            _archiveWindow.Show();
        }

        void windowViewModel_OnUserRemove(object sender, EventArgs e)
        {
            // Removing a user and changing a user share the same re-authorization flow.
            UserChanged();
        }

        void windowViewModel_OnUserChanged(object sender, EventArgs e)
        {
            UserChanged();
        }

        /// <summary>
        /// Blocking reuses the user-change flow. UnBlock runs only after the operator has
        /// re-authorized; a failed authorization asks to close the window inside UserChanged, which
        /// is refused while blocked, so the block stays.
        /// </summary>
        void windowViewModel_OnBlocking(object sender, EventArgs e)
        {
            UserChanged();
            if (_lastLogonSucceeded)
                _blockService.UnBlock();

            // Minimizes the player after the block flow whether or not the logon succeeded.
            _windowPlayerHelper.MinimizePlayer();
        }

        void WindowViewModel_OnWindowRefresh(object sender, SurveillanceWindowEventArgs e)
        {
            InitializeWindowProperties(this, e.WindowProperties);
        }
        #endregion

        #region Logic

        private bool RefreshIsEnableWindowsOpen()
        {
            // Returns the value it assigns: true when the shared list has at least one entry.
            return IsEnableWindowsOpen = OpenedWindowsList.Instance.Count() > 0;
        }

        private void UserChanged()
        {
            // Order matters: layout is saved while the windows are still visible, then all windows
            // are hidden and the player is stopped before the dialog appears.
            UserLoggedOut();
            ToggleAllWindows(false);
  
            // The login is captured before and after the dialog; only a different login triggers
            // the full reinitialization in UserLoggedIn.
            var currentUserGuid = CurrentUserHelper.GetCurrentLogin();
  
            var showed = ShowAutorizationWindow();
            _lastLogonSucceeded = showed;

            if (!showed)
            {
                // A failed or cancelled logon asks the application to close;
                // MainWindow_OnClosingWindow still asks for confirmation and refuses while
                // blocked.
                Close();
                return;
            }
  
            var newUserGuid = CurrentUserHelper.GetCurrentLogin();
            ToggleAllWindows(true);

            // When the same operator logs back in, the GUIDs match, so the windows are only shown
            // again and nothing is reloaded.
            if (currentUserGuid != newUserGuid)
                UserLoggedIn();
        }

        private void ToggleAllWindows(bool show)
        {
            // Affects the main window and the listed surveillance and alarm windows only; the
            // system log and session log windows keep their visibility.
            var visibility = show ? Visibility.Visible : Visibility.Hidden;
            Visibility = visibility;
            var windows = new List<Window>();
            windows.AddRange(OpenedWindowsList.Instance.GetList<SurveillanceWindow>());
            windows.AddRange(OpenedWindowsList.Instance.GetList<AlarmWindowWindow>());
            windows.ForEach(w => w.Visibility = visibility);
            // Showing restarts the player and hiding kills it, so the player never outlives a
            // hidden shell.
            if (show)
            {
                _windowPlayerHelper.StartProccess(true, null, true);
            }
            else
            {
                // Kill Player Process.
                _windowPlayerHelper.KillProccess();
            }
        }

        private bool ShowAutorizationWindow()
        {
            // The window comes from the IoC container, and its view model is prepared before the
            // dialog opens.
            var autorizationWindow = IoCServiceViewModels.Instance.Get<AutorizationWindow>();
            ((IAutorizationVm)autorizationWindow.DataContext).ShowAutorizationWindow();
            autorizationWindow.Owner = Application.Current.MainWindow;
            autorizationWindow.Topmost = true;
            var userLoggedIn = autorizationWindow.ShowDialog();
            // True only when ShowDialog returns true; both false and null count as a failed logon.
            return userLoggedIn != null && (bool)userLoggedIn;
        }

        private void UserLoggedIn()
        {
            // The system log window created in Loaded is closed here and not recreated by this
            // flow.
            if (_systemLogView != null)
                _systemLogView.Close();
            
            CloseAdditionalWindows();
            CloseSelectedSurveillance();

            Initialization();
            _windowViewModel.Initialization();
            // Runs after both initializations so the monitor placement uses the new user's stored
            // configuration.
            FixWindowPosition();
        }

        private void UserLoggedOut()
        {
            // Saves layout first; then surveillance windows opened for an event are closed, while
            // other surveillance windows stay until UserLoggedIn closes them.
            SaveWindowsProperties();

            OpenedWindowsList.Instance.GetList<SurveillanceWindow>()
                .Where(w => ((GARVOLIX.ViewModels.Surveillance.ISurveillanceViewModel)w.DataContext).IsOpenAsEvent)
                .ForEach(w => w.Close());
        }

        private void Initialization()
        {
            // Resets the toolbar and tree toggles and the tree panel, first on the main window and
            // then on each open surveillance window, and refreshes each surveillance view.
            ToolBarShowButton.IsChecked = false;
            TreeShowButton.IsChecked = false;
            CurrentViewTabControl.SelectedIndex = 0;
            SurveillanceViewControl.DeviceTreePanel.Visibility = Visibility.Collapsed;
            RefreshSurveillance(SurveillanceViewControl);
            var surveillanceWindows = OpenedWindowsList.Instance.GetList<SurveillanceWindow>();
            if (surveillanceWindows.Any())
            {
                foreach (var surveillanceWindow in surveillanceWindows)
                {
                    surveillanceWindow.ToolBarShowButton.IsChecked = false;
                    surveillanceWindow.TreeShowButton.IsChecked = false;
                    surveillanceWindow.SurveillanceViewControl.DeviceTreePanel.Visibility = Visibility.Collapsed;
                    RefreshSurveillance(surveillanceWindow.SurveillanceViewControl);
                }
            }

            ((IAppSettingsViewModel)AppSettingsViewControl.DataContext).Refresh();
        }

        private void RefreshSurveillance(SurveillanceView control)
        {
            // Only views whose DataContext is a SurveillanceViewModel are refreshed; any other
            // DataContext is skipped.
            if (control.DataContext is SurveillanceViewModel)
            {
                (control.DataContext as SurveillanceViewModel).RefreshSurveillance();
            }
        }

        private void CloseAdditionalWindows()
        {
            // Surveillance windows are closed, but the alarm window is only hidden because the
            // instance created in Loaded is reused.
            OpenedWindowsList.Instance.GetList<SurveillanceWindow>().ForEach(w => w.Close());
            _alarmWindowWindow.Visibility = Visibility.Hidden;
        }

        private void CloseSelectedSurveillance()
        {
            // Closes every cell of the main grid, selects the default grid and initializes the
            // surveillance view model with it.
            var survVm = _windowViewModel.SurveillanceViewModel;
            var survGrid = clSurvGrid.GetDefaultSurvGrid();
            survVm.CellViewModelCollection.ForEach(cellVm => cellVm.CloseCell());
            survVm.SavedGridsListBoxVm.SelectedSurvGrid = survGrid;
            survVm.Initialization(survGrid, false, false);
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Restart
        /// <summary>
        /// Non-null while a restart dialog is open; WindowViewModel_OnRestartApplication uses this
        /// to ignore further requests.
        /// </summary>
        private RestartWindow _restartWindow;
        private void RestartApplication(bool isRestart = true)
        {
            // Queued on the UI dispatcher, so it can be called from the restart view model's event
            // without a thread check.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    if (isRestart)
                    {
                        // The new process receives an empty DbGuid and this process's id as
                        // ParentProcessId.
                        var args = new AppArguments
                        {
                            {RestartArguments.DbGuid,""},
                            {RestartArguments.ParentProcessId,Process.GetCurrentProcess().Id}
                        };
                        // The executable path is built from Directory.GetCurrentDirectory(); the
                        // new process starts before the current application shuts down.
                        var info = new ProcessStartInfo(Path.Combine(Directory.GetCurrentDirectory(), @"GARVOLIX.Operator.exe"))
                        {
                            UseShellExecute = true,
                            Arguments = args.ToString()
                        };
                        Process.Start(info);
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        // Declining the restart closes the dialog and clears the field, so a later
                        // request can open a new one.
                        _restartWindow.Close();
                        _restartWindow = null;
                    }
                });
        }
        #endregion

        #region Window State

        private void InitializeMainWindow()
        {
            // FirstOrDefault may return null; InitializeWindowProperties then maximizes the
            // window.
            var mainWindowState = _windowState.GetValues().FirstOrDefault(ws => ws.WindowType == WindowType.MainWindow);
            InitializeWindowProperties(this, mainWindowState);
        }

        private void OnAddSurveillance(object sender, SurveillanceWindowEventArgs e)
        {
            var windowProperties = e.WindowProperties;
            // Window creation is queued on the UI dispatcher, because the event may be raised away
            // from the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var wnd = new SurveillanceWindow(e.ViewModel)
                {
                    Owner = this,
                    Left = windowProperties.Left,
                    Top = windowProperties.Top,
                    Width = windowProperties.Width,
                    Height = windowProperties.Height
                };
                // Saved bounds are set before OpenToMonitor runs; the window is registered, hooked
                // and shown only when OpenToMonitor returns true.
                if (OpenToMonitorHelper.OpenToMonitor(wnd, windowProperties, e.IsOpenAsConfiguration))
                {
                    OpenedWindowsList.Instance.Add(wnd);
                    wnd.Closed += Window_Closed;
                    wnd.Activated += Window_OnActivated;
                    wnd.PreviewMouseDown += Window_CheckBlocking;
                    wnd.PreviewKeyDown += Window_CheckBlocking;
                    wnd.SizeChanged += Window_CheckBlocking;
                    wnd.Show();
                    // Properties are applied again after Show, so the saved WindowState and
                    // control availability take effect on the visible window.
                    InitializeWindowProperties(wnd, windowProperties);
                    RefreshIsEnableWindowsOpen();
                }
            });
        }

        private void InitializeWindowProperties(Window wnd, clWindowProperties windowProperties)
        {
            // Runs synchronously on the UI thread, so the caller sees the updated window when the
            // call returns.
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                if (windowProperties != null)
                {
                    // Bounds are copied only when a saved height exists; for example, Height 0
                    // keeps the current bounds but still applies the stored WindowState.
                    if (windowProperties.Height > 0)
                    {
                        wnd.Left = windowProperties.Left;
                        wnd.Top = windowProperties.Top;
                        wnd.Width = windowProperties.Width;
                        wnd.Height = windowProperties.Height;
                    }
                    wnd.WindowState = (WindowState)windowProperties.WindowState;
                }
                else
                {
                    // With no saved properties, this window is maximized.
                    WindowState = WindowState.Maximized;
                }
                // Window-control availability from the view model is applied on every call,
                // including a refresh from the view model.
                EnableWindowElements(_windowViewModel.IsWindowControlAvailable, false);
            });
        }

        private void SaveWindowsProperties()
        {
            // Nothing is saved for a login that no longer exists in the user store.
            if (clUser.IsExistByLogin(_windowViewModel.CurrentUsername))
            {
                var lastState = clConfigUserWindow.GetForUser(CurrentUserHelper.GetCurrentUserGuid(), ClientParameters.IP);
                // When the user's configuration names a window other than the default last-window
                // configuration, the saved layout is left unchanged.
                if (lastState != null && lastState.ConfigWindowGuid != ClientParameters.DefaultConfigLastWindow) // if not last window
                    return;
                var screenCurrent = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
                // The monitor number is one-based: a screen at index 0 is stored as 1, and a
                // screen not found (IndexOf −1) is stored as 0.
                var numberOfMonitor = OpenToMonitorHelper.Screens.IndexOf(screenCurrent) + 1;

                var windowsProperties = _windowViewModel.GetOpenedWindowsProperties(this.Left, this.Top, this.Width, this.Height, this.WindowState, numberOfMonitor);
                // Get new bounds for Left, Top, Width, Height, (and update monitor position);
                windowsProperties.ForEach(p => p.UpdateWindowPropertiesBounds());

                clWindowProperties.SaveAll(windowsProperties);
            }
        }

        public void FixWindowPosition()
        {
            // Configuration reads run on a background task; only the final positioning goes back
            // to the UI thread.
            Task.Factory.StartNew(() =>
            {
                var numberOfMonitor = 1;
                var toFirstScreen = false;
                var configLastState = clConfigUserWindow.GetForUser(CurrentUserHelper.GetCurrentUserGuid(),
                    ClientParameters.IP);
                // With no window configuration, the monitor comes from the saved main-window
                // properties, defaulting to 1; with a configuration, the window goes to the first
                // screen instead.
                if (configLastState == null || configLastState.ConfigWindow == null)
                {
                    var windowProperties = clWindowProperties.GetWindowProperties()
                        .FirstOrDefault(wp => wp.WindowType == WindowType.MainWindow);
                    if (windowProperties != null)
                    {
                        numberOfMonitor = windowProperties.MonitorNumber;
                    }
                }
                else
                {
                    toFirstScreen = true;
                }

                DispatcherHelper.CheckInvokeOnUI(
                    () => OpenToMonitorHelper.UpdateWindowPosition(this, numberOfMonitor, toFirstScreen));
            });
        }
        #endregion

    }
}
