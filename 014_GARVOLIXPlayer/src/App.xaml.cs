/*
 * Runs the player as a single-instance WPF application that lives only as long as a primary
 * process. The constructor claims a named mutex and kills the process if another instance already
 * holds it, then installs an operator config file. OnStartup applies the theme, runs the starter,
 * registers exception handlers and builds the main window from the command-line arguments. Two
 * one-second timers then run: one closes the main window, and so ends the app, once the primary
 * process is gone, and the other forwards events collected in EventHolder to EventProducer.
 * Unhandled dispatcher exceptions are written to a local log file and marked handled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using GARVOLIX.Controls.Exceptions;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Player.Starters;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.Helpers;
using System.Windows.Interop;
using Constants = GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;



namespace GARVOLIX.Player
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Every player instance uses this same mutex name, so a second instance can see that the
        /// first is running.
        /// </summary>
        private const string MutexPlayerName = "C780E318-41A7-4F77-9D3C-CC39911FDD13";
        /// <summary>
        /// Seconds between checks that the primary process still exists.
        /// </summary>
        private const int OperatorProcessInterval = 1;
        /// <summary>
        /// A relative path, so the file is created in the current working directory.
        /// </summary>
        private const string LogFileName = "GARVOLIX_Player.log";

        private static Mutex _playerMutex;
        private DispatcherTimer _checkMainProcessDispatcherTimer;
        /// <summary>
        /// Process id of the primary application, taken from the arguments; zero means it was not
        /// supplied.
        /// </summary>
        private int _mainProcessId;
        private readonly System.Timers.Timer _eventSyncTimer = new System.Timers.Timer();

        public App()
        {
            bool nameIsNotUsed;
            // Asks for initial ownership; nameIsNotUsed comes back false when the mutex already
            // existed, meaning another player is running.
            _playerMutex = new Mutex(true, MutexPlayerName, out nameIsNotUsed);
            // Closing the main window ends the application, which the primary-process check relies
            // on.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            if (!nameIsNotUsed)
            {
                MessageBox.Show(GARVOLIX.ViewModels.Resources.App_PlayerAlreadyRunning, GARVOLIX.ViewModels.Resources.App_ErrorLaunchingPlayer, MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                // Kill ends the process at once, so no startup logic runs for the duplicate
                // instance.
                Process.GetCurrentProcess().Kill();
            }

            // Must be set before OnStartup, because GetUserThemeName reads its settings from this
            // config file.
            ConfigFileDispatcher.Instance.ConfigFile = new OperatorConfigFile("");
        }

        private void SetTheme()
        {

            // Clearing first leaves only the chosen theme dictionary merged.
            Current.Resources.MergedDictionaries.Clear();
            var resourceDictionary = new ResourceDictionary
            {
                Source =
                    new Uri(
                        "pack://application:,,,/GARVOLIX.Theme;component/Themes/" + GetUserThemeName() + ".xaml",
                        UriKind.RelativeOrAbsolute)
            };
            Current.Resources.MergedDictionaries.Add(resourceDictionary);

            // The DevExpress theme name comes from ApplicationSettings, not from the config file.
            ThemeManager.ApplicationThemeName = ApplicationSettings.Instance.ApplicationThemeName;
        }

        private string GetUserThemeName()
        {
            var themeName = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(Constants.AppSettingConstants.ThemeName);
            if (!String.IsNullOrEmpty(themeName))
            {
                return themeName;
            }
            // For example, an empty or missing ThemeName setting loads Themes/Generic.xaml.
            return "Generic";
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            SetTheme();
            CustomRequestInstance.Instance = new GARVOLIX.TaskClient.Core.Wcf.CustomRequest();
            new Starters.Starter().Start(e.Args);
            Current.Dispatcher.UnhandledException += App_DispatcherUnhandledException;
            Current.DispatcherUnhandledException += ExceptionManager.Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += ExceptionManager.Domain_UnhandledException;
            ExceptionManager.AddHeadHandler(SpecificExceptionHandler.TypeInitializationExceptionHandler);
            ExceptionManager.AddHeadHandler(SpecificExceptionHandler.TargetInvocationExceptionHandler);

            // The window is built only after the exception handlers are attached, so errors in its
            // construction reach them.
            InitializeMainWindow(e.Args);

        }

        private void InitializeMainWindow(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            AppArguments arguments = new AppArguments(args);
            _mainProcessId = arguments.GetInteger(PlayerArguments.PrimaryProcessId, 0);
            bool isStartUp = arguments.Has(PlayerArguments.StartUp);
            // Without a primary process id there is nothing to watch, so the player stops.
            if (_mainProcessId == 0)
            {
                Logger.Error(GARVOLIX.ViewModels.Resources.App_InvalidPrimaryApplicationIdentifier);
                Process.GetCurrentProcess().Kill();
                return;
            }

            //Обновление операций
            UserSecurityOperationsHelper.UpdateOperations(null);
            //заполняем список пунктов меню заранее. чтобы каждый раз не перестраивать меню
            IoCServiceViewModels.Instance.Get<IAppMenuItemListVm>().Fill();
             var mainWindow = new PlayerWindow();
            // On an autostart launch the window is created hidden and minimized instead of being
            // shown to the user.
            if (isStartUp)
            {
                mainWindow.Visibility = Visibility.Hidden;
                mainWindow.WindowState = WindowState.Minimized;
            }
            
           
            // Sends the requested tab index as an event before the window is shown.
            SetIndexTab(arguments);
            mainWindow.Show();



            

            

            // Polling starts only after the window exists, because the tick handler closes
            // MainWindow.
            _checkMainProcessDispatcherTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, OperatorProcessInterval) };
            _checkMainProcessDispatcherTimer.Tick += CheckMainProcessDispatcherTimer_Tick;
            _checkMainProcessDispatcherTimer.Start();

            _eventSyncTimer.Elapsed += _eventSyncTimer_Tick;
            _eventSyncTimer.Interval = 1000;
            // AutoReset makes the timer fire every 1000 ms until it is stopped, not only once.
            _eventSyncTimer.AutoReset = true;
            _eventSyncTimer.Start();
        }

        private void SetIndexTab(AppArguments arguments)
        {
            int collaborationTabIndex = arguments.GetInteger(PlayerArguments.CollaborationTabIndex, 0);
            bool isStartUp = arguments.Has(PlayerArguments.StartUp);
            // On an autostart launch no tab change is sent.
            if (!isStartUp)
            {
                var e = new PlayerTabChanged(collaborationTabIndex);
                EventProducer.Instance.ProduceEvent(e);
            }
        }

        void _eventSyncTimer_Tick(object sender, EventArgs e)
        {
            // Each tick drains the held events and forwards them as one batch.
            var events = EventHolder.Instance.ConsumeEvents();
            EventProducer.Instance.ProduceEvents(events);
        }

        private void CheckMainProcessDispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id; the
                // returned object is not used, only the check matters.
                Process.GetProcessById(_mainProcessId);
            }
            catch (ArgumentException)
            {
                // Closing the main window shuts the application down through
                // ShutdownMode.OnMainWindowClose.
                MainWindow.Close();
            }
        }

        #region Обработчики ошибок

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Info(e.Exception.Message);
            var sb = new StringBuilder();
            var exp = e.Exception;
            // The loop leaves exp at the innermost exception, and that exception is the one
            // written to the file.
            while (exp.InnerException != null)
            {
                sb.Append("\n" + exp.Message);
                exp = exp.InnerException;
            }
            // FileMode.Create truncates the file, so it keeps only the latest exception.
            using (var writer = new StreamWriter(new FileStream(LogFileName, FileMode.Create)))
            {
                writer.WriteLine("Exception type={0}", exp.GetType().Name);
                var fnfException = exp as FileNotFoundException;
                if (fnfException != null)
                {
                    writer.WriteLine("FileName={0}", fnfException.FileName);
                    // FusionLog holds the assembly binding details for a file that could not be
                    // found.
                    writer.WriteLine("FusionLog={0}", fnfException.FusionLog);
                }
                var flException = exp as FileLoadException;
                if (flException != null)
                {
                    writer.WriteLine("FileName={0}", flException.FileName);
                }
                writer.WriteLine("Message={0}", exp.Message);
                writer.WriteLine(exp.StackTrace);
            }

            // Marking the exception handled keeps the application running.
            e.Handled = true;
        }
        #endregion
    }

}
