using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using GARVOLIX.Controls.Autorization;
using GARVOLIX.Controls.Exceptions;
using GARVOLIX.Controls.Windows;
using GARVOLIX.Operator.Starters;
using GARVOLIX.Operator.Wcf;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Surveillance;

namespace GARVOLIX.Operator
{
    /// <summary>
    /// The operator program (GARVOLIX.Operator.exe): starts as the player's App does (exception
    /// handlers, config file, theme, Starter), opens its own WCF hosts, shows the login dialog and,
    /// once a user has logged in, loads the perimeter and opens the main window.
    /// </summary>
    public partial class App
    {
        private const string LogFileName = "GARVOLIX_Operator.log";

        private readonly System.Timers.Timer _eventSyncTimer = new System.Timers.Timer();

        public App()
        {
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            // The config file must be set before OnStartup reads the theme name from it.
            ConfigFileDispatcher.Instance.ConfigFile = new OperatorConfigFile("");
        }

        private void SetTheme()
        {
            Current.Resources.MergedDictionaries.Clear();
            var resourceDictionary = new ResourceDictionary
            {
                Source =
                    new Uri(
                        "pack://application:,,,/GARVOLIX.Theme;component/Themes/" + GetUserThemeName() + ".xaml",
                        UriKind.RelativeOrAbsolute)
            };
            Current.Resources.MergedDictionaries.Add(resourceDictionary);

            ThemeManager.ApplicationThemeName = ApplicationSettings.Instance.ApplicationThemeName;
        }

        private string GetUserThemeName()
        {
            var themeName = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.ThemeName);
            if (!String.IsNullOrEmpty(themeName))
            {
                return themeName;
            }
            return "Generic";
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Attached first, so a failing start is logged.
            Current.Dispatcher.UnhandledException += App_DispatcherUnhandledException;
            Current.DispatcherUnhandledException += ExceptionManager.Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += ExceptionManager.Domain_UnhandledException;
            ExceptionManager.AddHeadHandler(SpecificExceptionHandler.TypeInitializationExceptionHandler);
            ExceptionManager.AddHeadHandler(SpecificExceptionHandler.TargetInvocationExceptionHandler);

            SetTheme();
            // Set before the Starter, as the player does: the Starter asks the server saved by the last login first.
            GARVOLIX.Task.Core.Wcf.CustomRequestInstance.Instance = new GARVOLIX.TaskClient.Core.Wcf.CustomRequest();
            // Starter registers the IoC kernels, the task handlers, the events and the operator's facade.
            var starter = new Starter();
            starter.Start(e.Args);

            //Запуск хостов оператора (IOperatorFacade for the player and the web settings)
            WcfStarter.StartHosts();

            // The main window needs a logged-in user. Until then the login dialog is the only
            // window, so its closing must not end the application; cancelling it does.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            if (!ShowAutorizationWindow())
            {
                Shutdown();
                return;
            }
            starter.LoadPerimeter();
            InitializeMainWindow();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        /// <summary>
        /// The login dialog, as the main window shows it on a user change (its view model starts
        /// with a new server search); true once a user has logged in.
        /// </summary>
        private static bool ShowAutorizationWindow()
        {
            var autorizationWindow = IoCServiceViewModels.Instance.Get<AutorizationWindow>();
            autorizationWindow.Topmost = true;
            var val = autorizationWindow.ShowDialog();
            return val == true;
        }

        private void InitializeMainWindow()
        {
            var mainWindow = new MainWindow(IoCServiceViewModels.Instance.Get<IMainWindowViewModel>(),
                                            IoCServiceViewModels.Instance.Get<IAlarmWindowVm>(),
                                            IoCServiceViewModels.Instance.Get<IBlockService>());
            MainWindow = mainWindow;
            mainWindow.Show();

            // Forwards the events queued in this process each second, as the player does.
            _eventSyncTimer.Elapsed += _eventSyncTimer_Tick;
            _eventSyncTimer.Interval = 1000;
            _eventSyncTimer.AutoReset = true;
            _eventSyncTimer.Start();
        }

        void _eventSyncTimer_Tick(object sender, EventArgs e)
        {
            var events = EventHolder.Instance.ConsumeEvents();
            EventProducer.Instance.ProduceEvents(events);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Info(e.Exception.Message);
            var exp = e.Exception;
            while (exp.InnerException != null)
            {
                exp = exp.InnerException;
            }
            using (var writer = new StreamWriter(new FileStream(LogFileName, FileMode.Create)))
            {
                writer.WriteLine("Exception type={0}", exp.GetType().Name);
                var fnfException = exp as FileNotFoundException;
                if (fnfException != null)
                {
                    writer.WriteLine("FileName={0}", fnfException.FileName);
                    writer.WriteLine("FusionLog={0}", fnfException.FusionLog);
                }
                writer.WriteLine("Message={0}", exp.Message);
                writer.WriteLine(exp.StackTrace);
            }
            e.Handled = true;
        }
    }
}
