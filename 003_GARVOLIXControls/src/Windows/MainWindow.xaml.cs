/*
 * Runs the operator's main window, which ties the main view model, the alarm window, the archive
 * player and the restart, settings and authorization dialogs together. The constructor restores
 * the saved placement, hooks view-model events and opens the archive player minimized, and Loaded
 * then initializes the view model and builds the alarm window. While the block service reports
 * blocked, input on this window or any surveillance window opened here asks for a login. A user
 * change saves window placement, hides every window, shows the login dialog and, on success,
 * reloads rights, menu, cache, perimeters and the surveillance layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using GARVOLIX.Client;
using GARVOLIX.Client.DataCaching;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Controls.AlarmWindow;
using GARVOLIX.Controls.Annotations;
using GARVOLIX.Controls.Autorization;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.Controls.Restart;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.Controls.Surveillance;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Restart;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIXApplication.Views.Archive;

namespace GARVOLIX.Controls.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : GarvolixWindowCollapsableTitleFooter, INotifyPropertyChanged
    {
        private readonly IAlarmWindowVm _alarmWindowVm;
        private readonly IBlockService _blockService;
        private readonly IMainWindowViewModel _windowViewModel;
        /// <summary>
        /// Holds the most recently opened archive window; each open request replaces it, and the
        /// player's close event closes whichever it refers to.
        /// </summary>
        private ArchiveWindow _archiveWindow;
        private readonly SurveillanceWindowState _windowState;
        /// <summary>
        /// Non-null while the restart dialog exists, which keeps a second dialog from opening; it
        /// is cleared when the user declines the restart.
        /// </summary>
        private RestartWindow _restartWindow;
        /// <summary>
        /// Outcome of the last login dialog shown by UserChanged, read right after by the blocking
        /// handler to decide whether to lift the block.
        /// </summary>
        private bool _lastLogonSucceeded;

        public override bool CanOperateWindow
        {
            get
            {
                // The rights flag read here is passed to EnableWindowElements each time a
                // placement is applied in InitializeWindowProperties.
                return UserSecurityOperationsHelper.IsWindowControlAvailable;
}
        }

        /// <summary>
        /// Main Window constructor
        /// </summary>
        /// <param name="windowViewModel">Main view model of window</param>
        /// <param name="alarmWindowVm">Alarm window view model</param>
        /// <param name="blockService">User Blocking Service</param>
        public MainWindow(IMainWindowViewModel windowViewModel, IAlarmWindowVm alarmWindowVm, IBlockService blockService)
        {
            // Assigned before InitializeMainWindow, which reads the saved main-window entry from
            // this shared state.
            _windowState = SurveillanceWindowState.Instance;
            InitializeComponent();
            // A failure anywhere below is logged and shown in a message box, but every
            // subscription after the failing line is skipped and the window is still constructed.
            try
            {
                //for User blocking
                PreviewMouseDown += Window_CheckBlocking;
                // The same check is wired to mouse, key and size changes, so any of them while
                // blocked brings up the login dialog.
                PreviewKeyDown += Window_CheckBlocking;
                SizeChanged += Window_CheckBlocking;

                DataContext = windowViewModel;
                _alarmWindowVm = alarmWindowVm;

                _blockService = blockService;
                _windowViewModel = windowViewModel;

                // Rights are refreshed before the menu is filled, the same order UserLoggedIn uses
                // after a new login.
                UserSecurityOperationsHelper.UpdateOperations();
                // The application menu holds only the items the user's rights allow.
                IoCServiceViewModels.Instance.Get<IAppMenuItemListVm>().Fill();

                //inicialization
                Loaded += MainWindow_Loaded;
                InitializeMainWindow();
                //Handles
                Closing += windowViewModel.OnWindowClosing;
                windowViewModel.ActivateOnEvent += windowViewModel_ActivateOnEvent;
                windowViewModel.OnOpenPlayerWindow += WindowViewModelOnOpenPlayerWindow;
                windowViewModel.OnPlayerOpenWindowEvent += windowViewModel_OnPlayerOpenWindowEvent;
                windowViewModel.OnUserRemove += windowViewModel_OnUserRemove;
                windowViewModel.OnUserChanged += windowViewModel_OnUserChanged;
                windowViewModel.OnBlocking += windowViewModel_OnBlocking;
                windowViewModel.OnWindowRefresh += WindowViewModel_OnWindowRefresh;
                windowViewModel.OnRestartApplication += WindowViewModel_OnRestartApplication;
                windowViewModel.OnOpenSettingsWindow += windowViewModel_OnOpenSettingsWindow;
                windowViewModel.SurveillanceVm.SavedGridsListBoxVm.RemoveRequest += SavedGridsListBoxVm_RemoveRequest;
                // Surveillance windows requested through the shared window state are built by
                // OnAddSurveillance on the UI thread.
                _windowState.OnAddSurveillance += OnAddSurveillance;
                OpenedWindowsList.Instance.Add(this);
                // Opens the archive player minimized with no channel; StartPlayer does nothing if
                // the user lacks the archive right.
                StartPlayer(null, true);
            }
            catch (Exception e)
            {
                Logger.Error("MainWindow constructor exception: {0}", e.Message);
                Logger.Error(e.StackTrace);
                MessageBoxTask.RunTask(e.Message);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Attached to surveillance windows in OnAddSurveillance; a sender that is not a Window
            // is passed on as null.
            OpenedWindowsList.Instance.Remove(sender as Window);
        }

        private void Window_CheckBlocking(object sender, RoutedEventArgs e)
        {
            // Input is consumed while blocked and the block cleared only after a successful login;
            // if the dialog is cancelled the block stays.
            if (_blockService.IsBlocked)
            {
                if (ShowAutorizationWindow())
                {
                    _blockService.UnBlock();
                }
                // Set whenever the window was blocked, so the triggering click, key or resize
                // never reaches the controls, even when the login succeeded.
                e.Handled = true;
            }
        }

        private void WindowViewModel_OnRestartApplication(object sender, EventArgs eventArgs)
        {
            // The guard makes repeated restart requests no-ops while the dialog is open.
            if (_restartWindow != null) return;

            var restartWindowVm = IoCServiceViewModels.Instance.Get<IRestartWindowVm>();
            // The dialog's close event carries the user's choice to RestartApplication.
            restartWindowVm.OnClose += restartWindowVm_OnClose;
            _restartWindow = new RestartWindow
            {
                DataContext = restartWindowVm,
                Owner = this,
                Topmost = true,
                ShowInTaskbar = false
            };

            // Modal: this call returns only after RestartApplication closes the dialog or the
            // process shuts down.
            _restartWindow.ShowDialog();
        }

        private void restartWindowVm_OnClose(object sender, RestartWindowCloseEventArgs e)
        {
            RestartApplication(e.IsRestart);
        }

        private void windowViewModel_OnOpenSettingsWindow(object sender, EventArgs e)
        {
            WindowsOpenHelper.Instance.Activate(AppSettingTabs.ConfigSystemVm);
        }

        private void SessionLogs_OnClick(object sender, RoutedEventArgs e)
        {
            WindowsOpenHelper.Instance.OpenSessionLog();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _windowViewModel.Initialization();
                // The alarm window: its grid is laid out before its panel is made; it stays hidden
                // until an alarm or the menu's alarms item shows it, and then this window is restored.
                _alarmWindowVm.InitWindow(true);
                new AlarmWindowWindow { DataContext = _alarmWindowVm, Owner = this };
                // Alarm actions use the same restore handler as the view model's ActivateOnEvent.
                _alarmWindowVm.OnActionEvent += windowViewModel_ActivateOnEvent;
            }
            catch (Exception exception)
            {
                Logger.Error("MainWindow_Loaded exception: {0}", exception.Message);
                Logger.Error(exception.StackTrace);
                MessageBoxTask.RunTask(exception.Message);
            }
        }

        private void MainWindow_OnClosingWindow(object sender, CancelEventArgs e)
        {
            var closeWindow = new CloseWindow
            {
                Owner = Application.Current.MainWindow,
                Topmost = true
            };
            // A ShowDialog result of false cancels closing, while true or null (the dialog shut
            // with no result) let it go on.
            var val = closeWindow.ShowDialog();
            if (val != true && val != null)
            {
                e.Cancel = true;
                return;
            }

            // Even after confirmation, closing is refused while the user is blocked; otherwise
            // placement is saved before the view model and additional windows are closed.
            if (!_blockService.IsBlocked)
            {
                SaveWindowsProperties();
                _windowViewModel.Close();
                WindowsOpenHelper.Instance.CloseAdditionalWindows(true);
            }
            else
            {
                e.Cancel = true;
            }
        }

        #region PlayerActions

        private void windowViewModel_OnPlayerOpenWindowEvent(object sender, PlayerOpenWindowEventArgs e)
        {
            // Opens the player on the channel carried by the event, subject to the archive right.
            StartPlayer(e.Channel);
        }

        /// <summary>
        /// Restores and activates the minimized window while the alarm window is shown
        /// </summary>
        private void windowViewModel_ActivateOnEvent(object sender, EventArgs e)
        {
            // All three conditions are needed: a window that is not yet initialized, an alarm
            // window that is hidden or a window not minimized is left as it is.
            if (IsInitialized && _alarmWindowVm.IsShow && WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Maximized;
                Activate();
            }
        }

        /// <summary>
        /// Player Window Close Handle
        /// </summary>
        private void windowViewModel_ClosePlayerWindow(object sender, EventArgs e)
        {
            // Closes the detached archive window and sets the archive view's own player visible
            // again.
            _archiveWindow.Close();
            _windowViewModel.ArchiveVm.PlayerVm.IsVisible = true;
        }

        /// <summary>
        /// Player Open Handle
        /// </summary>
        private void WindowViewModelOnOpenPlayerWindow(object sender, EventArgs e)
        {
            var playerWindowViewModel = IoCServiceViewModels.Instance.Get<IPlayerWindowVm>();
            // Each request creates a new view-model subscription and a new non-modal window.
            playerWindowViewModel.CloseWindow += windowViewModel_ClosePlayerWindow;
            _archiveWindow = new ArchiveWindow
            {
                DataContext = playerWindowViewModel,
                Owner = this
            };
            
            _archiveWindow.Show();
        }

        #endregion

        #region User blocking

        private void windowViewModel_OnUserRemove(object sender, EventArgs e)
        {
            // Removing the user and changing the user run the same logout/login cycle.
            UserChanged();
        }

        private void windowViewModel_OnUserChanged(object sender, EventArgs e)
        {
            UserChanged();
        }

        private void windowViewModel_OnBlocking(object sender, EventArgs e)
        {
            // UnBlock runs only after a successful login; minimize runs either way.
            UserChanged();
            if (_lastLogonSucceeded)
            {
                _blockService.UnBlock();
            }
            // Runs whether or not the login succeeded, after the windows were shown again by
            // UserChanged.
            WindowsOpenHelper.Instance.MinimizeWindow();
        }
        #endregion

        private void WindowViewModel_OnWindowRefresh(object sender, SurveillanceWindowEventArgs e)
        {
            // Reapplies the placement carried by the event to this window.
            InitializeWindowProperties(this, e.WindowProperties);
        }

        private void SavedGridsListBoxVm_RemoveRequest(object sender, MessageBoxEventArgs args)
        {
            // The view model's removal goes ahead only when the user picks Ok in the message box
            // owned by this window.
            args.DialogResult = MessageBoxTask.RunTask(args.Message, true, this) == DialogResultForm.Ok;
        }

        /// <summary>
        /// Player Open
        /// </summary>
        private void StartPlayer(clChannel channel = null, bool startMinimized = false)
        {
            // Without the archive right the request is dropped silently.
            if (!UserSecurityOperationsHelper.IsArchiveAvailable)
            {
                return;
            }
            WindowsOpenHelper.Instance.OpenPlayer(true, channel, startMinimized);
        }

        #region User Change

        private void UserChanged()
        {
            // Placement is saved under the outgoing user before anything is hidden.
            UserLoggedOut();

            ToggleAllWindows(false);

            var isLogon = ShowAutorizationWindow();
            // Stored before branching so the blocking handler can read the result; windows are
            // shown again on both paths, but only a successful login reloads the session.
            _lastLogonSucceeded = isLogon;
            if (!isLogon)
            {
                ToggleAllWindows(true);
                return;
            }
            ToggleAllWindows(true);

            UserLoggedIn();
        }

        /// <summary>
        /// Toggle all(windowed) applications windows
        /// </summary>
        /// <param name="show">If its true -> window would be shown,
        /// otherwise -> window would be closed</param>
        private void ToggleAllWindows(bool show)
        {
            // Hidden keeps each window's layout; hiding also minimizes through the helper, and
            // showing does not restore.
            var vis = show ? Visibility.Visible : Visibility.Hidden;
            Visibility = vis;
            WindowsOpenHelper.Instance.SetAdditionalWindows(vis);
            if (!show)
            {
                WindowsOpenHelper.Instance.MinimizeWindow();
            }
        }

        private bool ShowAutorizationWindow()
        {
            // The window and its view model come from the container; a DataContext that is not an
            // IAutorizationVm makes this cast throw.
            var autorizationWindow = IoCServiceViewModels.Instance.Get<AutorizationWindow>();

            var autorizationVm = (IAutorizationVm)autorizationWindow.DataContext;
            autorizationVm.ShowAutorizationWindow();

            autorizationWindow.Owner = Application.Current.MainWindow;
            autorizationWindow.Topmost = true;
            var val = autorizationWindow.ShowDialog();
            // Only an explicit true result counts as a successful login; false and null both
            // return false.
            return ((val != null) && ((bool)val));
        }

        private void UserLoggedIn()
        {
            // Windows of the previous user are closed and the surveillance panel reset before
            // rights and menu are reloaded for the new one.
            WindowsOpenHelper.Instance.CloseAdditionalWindows(true);
            CloseSelectedSurveillance();
            
            UserSecurityOperationsHelper.UpdateOperations();
            IoCServiceViewModels.Instance.Get<IAppMenuItemListVm>().Fill();

            // Like the constructor, reopens the archive player minimized if the new user has the
            // archive right.
            StartPlayer(null, true);

            var cache = IoCClient.Instance.Get<IClientCache>();
            cache.Clear();

            // Clear runs first so the load starts from an empty set; the delegate reads every
            // device from the database and maps each to a marshal object with its channel.
            SystemPerimeters.Instance.Clear();
            SystemPerimeters.Instance.LoadAsync(() =>
            {
                var devList = clDevice.GetAllFromBd();
                return devList.Select(dev => dev.CreateMarshalWithChannel()).ToList();
            });
            // Initialization and repositioning come last, after cache, rights and perimeters are
            // refreshed.
            _windowViewModel.Initialization();
            FixWindowPosition();
        }

        private void UserLoggedOut()
        {
            SaveWindowsProperties();
        }

        private void CloseSelectedSurveillance()
        {
            // Empties the online panel, then selects and initializes the default grid so the new
            // user starts from it.
            var surveillanceOnlineVm = _windowViewModel.SurveillanceVm;
            var firstSurvgrid = clSurvGrid.GetDefaultSurvGrid();
            surveillanceOnlineVm.GetPanel().RemoveAll();
            surveillanceOnlineVm.SavedGridsListBoxVm.SelectedSurvGrid = firstSurvgrid;
            surveillanceOnlineVm.Initialization(firstSurvgrid);
        }

        #endregion

        private void RestartApplication(bool isRestart = true)
        {
            // The work is marshalled to the UI thread before the process is started or the dialog
            // touched.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (isRestart)
                {
                    var arguments = new AppArguments();
                    arguments.Add(RestartArguments.Restart, "");
                    // The new process receives this process's id and a Restart flag with an
                    // empty value.
                    arguments.Add(RestartArguments.ProcessId, Process.GetCurrentProcess().Id);

                    // The executable is looked up in the current working directory, which need not
                    // be the folder of the running program.
                    var ps = new ProcessStartInfo(
                        Path.Combine(Directory.GetCurrentDirectory(), "GARVOLIX.Operator.exe"))
                    {
                        UseShellExecute = true,
                        Arguments = arguments.ToString()
                    };
                    Process.Start(ps);
                    // Shutdown follows the start of the new process, which receives this process's
                    // id among its arguments.
                    Application.Current.Shutdown();
                }
                else
                {
                    _restartWindow.Close();
                    // Clearing the field lets the next restart request open a new dialog.
                    _restartWindow = null;
                }
            });
        }

        #region WindowingStaff

        private void InitializeMainWindow()
        {
            // Takes the first saved entry of type MainWindow; with none,
            // InitializeWindowProperties maximizes the window.
            var windowProperties = _windowState.GetValues().FirstOrDefault(ws => ws.WindowType == WindowType.MainWindow);
            InitializeWindowProperties(this, windowProperties);
        }

        /// <summary>
        /// Opens a new surveillance window
        /// AppModel - AddSurveillanceAction
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">New surveillance window event args</param>
        private void OnAddSurveillance(object sender, SurveillanceWindowEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var windowProperties = e.WindowProperties;
                // Bounds from the saved entry are set before the window is placed on its monitor.
                var window = new SurveillanceWindow(e.ViewModel)
                {
                    Left = windowProperties.Left,
                    Top = windowProperties.Top,
                    Width = windowProperties.Width,
                    Height = windowProperties.Height
                };
                // If placement on a monitor fails, the window is dropped before any handler is
                // attached or the grid selected.
                if (!OpenToMonitorHelper.OpenToMonitor(window, windowProperties, e.IsOpenAsConfiguration)) return;
                // The window's panel stands now: it lays out the grid saved with the window (or the
                // alarm's), a new window the default one.
                e.ViewModel.SavedGridsListBoxVm.SelectedSurvGrid = windowProperties.Surveillance ?? clSurvGrid.GetDefaultSurvGrid();

                // Closing removes the window from the open list, and input on it goes through the
                // same blocking check as the main window.
                window.Closed += Window_Closed;
                window.PreviewMouseDown += Window_CheckBlocking;
                window.PreviewKeyDown += Window_CheckBlocking;
                window.SizeChanged += Window_CheckBlocking;
                WindowsOpenHelper.Instance.OpenNewWindow(window);
                
                // Bounds and window state are applied again after the window is opened, deferred
                // through the dispatcher.
                InitializeWindowProperties(window, windowProperties);
                OpenedWindowsList.Instance.ShowModalWindow();
            });
        }

        /// <summary>
        /// Перемещение новых окон согласно их положению до закрытия
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="windowProperties"></param>
        private void InitializeWindowProperties(Window wnd, clWindowProperties windowProperties)
        {
            // Deferred to the UI thread, so the placement takes effect after the caller has
            // returned.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (windowProperties != null)
                {
                    // A saved height of 0 or less keeps the current position and size but still
                    // applies the saved window state.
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
                    // With no saved entry it is this main window whose state is set to Maximized,
                    // whatever window was passed in.
                    WindowState = WindowState.Maximized;
                }
                // Elements are enabled or disabled from this window's CanOperateWindow, which
                // reflects the current rights.
                EnableWindowElements(CanOperateWindow);
            });
        }

        private void SaveWindowsProperties()
        {
            // Nothing is saved when the current username has no matching user record.
            if (clUser.IsExistByLogin(_windowViewModel.CurrentUsername))
            {
                var ucw = clConfigUserWindow.GetForUser(CurrentUserHelper.GetCurrentUserGuid(),
                    ClientParameters.IP, ClientParameters.WorkplaceName);
                if (ucw != null)
                {
                    // A user with a configured window layout other than the default-last-window
                    // one keeps that layout, and the open windows' placement is not saved.
                    if (ucw.ConfigWindowGuid != ClientParameters.DefaultConfigLastWindow)
                    {
                        return;
                    }
                }
                var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
                // Adding one makes the number 1-based, so the first screen in the helper's list is
                // monitor 1.
                var monitorNumber = OpenToMonitorHelper.Screens.IndexOf(screen) + 1;
                var userWindows = _windowViewModel.GetOpenedWindowsProperties(Left, Top, Width, Height, WindowState, monitorNumber);

                // Each entry's bounds are updated before all entries are saved together.
                userWindows.ForEach(p => p.UpdateWindowPropertiesBounds());
                clWindowProperties.SaveAll(userWindows);
            }
        }

        /// <summary>
        /// Fix position for each window (if they are out of bounds)
        /// </summary>
        public void FixWindowPosition()
        {
            // Monitor 1 is the default when there is no configured layout and no saved main-window
            // entry.
            var screenNumber = 1;
            var useConfig = false;
            var ucw = clConfigUserWindow.GetForUser(CurrentUserHelper.GetCurrentUserGuid(),
                ClientParameters.IP, ClientParameters.WorkplaceName);
            if (ucw != null && ucw.ConfigWindow != null)
            {
                // With a configured layout the screen number stays 1 and the helper is told to use
                // the configuration.
                useConfig = true;
            }
            else
            {
                var mainWindowProps = clWindowProperties.GetWindowProperties().FirstOrDefault(wp => wp.WindowType == WindowType.MainWindow);
                if (mainWindowProps != null)
                {
                    // Otherwise the monitor last saved for the main window is used.
                    screenNumber = mainWindowProps.MonitorNumber;
                }
            }

            OpenToMonitorHelper.UpdateWindowPosition(this, screenNumber, useConfig);
        }
        #endregion
    }
}
