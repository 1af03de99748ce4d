/*
 * Startup for the web settings process, which runs alongside a main process whose id arrives as
 * the first argument. OnStartup sets the config file and theme, then runs Starter, which builds a
 * Ninject container, resolves the configuration server and hosts WebSettingsService over WCF. It
 * then attaches exception handlers, checks the Internet Explorer version and calls Init. Init
 * validates the process id and creates the hidden main window. A one-second timer closes that
 * window, and so ends the application, once the main process is gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Ninject;
using GARVOLIX.Client;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Controls.Exceptions;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Exceptions;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskClient;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.TaskClient.WcfWebSettings;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using DevExpress.Xpf.Core;
using GARVOLIX.ViewModels.Autorization;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.WebSettings.Wcf;
using GARVOLIX.WebSettings.Starter;
using UiCoreResource = GARVOLIX.Controls.Resources.UiCoreResource;
using ViewModelsResource = GARVOLIX.ViewModels.Resources;


namespace GARVOLIX.WebSettings
{
    /// <summary>
    /// Взаимодействие с пользователем для App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Relative name, so the log lands in the current working directory;
        /// App_DispatcherUnhandledException writes it.
        /// </summary>
        private const string LogFileName = "GARVOLIX_WebSettings.log";
        /// <summary>
        /// Seconds between main-process checks, passed as the seconds part of the timer's TimeSpan.
        /// </summary>
        private const int OperatorProcessInterval = 1;

        /// <summary>
        /// Parsed from args[0] in Init and polled by CheckMainProcessDispatcherTimer_Tick.
        /// </summary>
        private int _mainProcessId;
        private DispatcherTimer _checkMainProcessDispatcherTimer;

        /// <summary>
        /// Запускается при запуске приложения, создает главное окно, инициализирует переменные.
        /// </summary>
        /// <param name="e">Аргументы события запуска.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            ConfigFileDispatcher.Instance.ConfigFile = new OperatorConfigFile("");

            // Merged into application resources before Init creates WebSettingsWindow, so the
            // window can resolve theme resources.
            SetTheme();

            CustomRequestInstance.Instance = new CustomRequest();
            // A BusinessLogicException thrown here leaves OnStartup before any handler below is
            // attached.
            new Starter.Starter().Start(e.Args);

            // App_DispatcherUnhandledException sets Handled, so dispatcher exceptions it receives
            // do not end the process.
            Current.Dispatcher.UnhandledException += App_DispatcherUnhandledException;

            Current.DispatcherUnhandledException += ExceptionManager.Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException +=
                ExceptionManager.Domain_UnhandledException;

            ExceptionManager.AddHeadHandler(
                SpecificExceptionHandler.TypeInitializationExceptionHandler);
            ExceptionManager.AddHeadHandler(
                SpecificExceptionHandler.TargetInvocationExceptionHandler);

            // Shutdown called inside this check does not return from OnStartup, so Init still runs
            // afterwards.
            CheckIeVersion();
            Init(e.Args);
        }

        /// <summary>
        /// Настройка.
        /// </summary>
        /// <param name="args">Аргументы настройки.</param>
        private void Init(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // A value of exactly 0 kills the process; "1234" passes with the id 1234. A
            // non-numeric argument also passes, because TryParse returns false, but it leaves the
            // id at 0.
            if (int.TryParse(args[0], out _mainProcessId) && _mainProcessId == 0)
            {
                Logger.Error(UiCoreResource.App_InvalidPrimaryApplicationID);

                Process.GetCurrentProcess().Kill();

                return;
            }

            // Runs before the window exists; WebSettingsWindow.CanOperateWindow reads
            // IsSettingsAvailable from this helper.
            UserSecurityOperationsHelper.UpdateOperations(null);

            // Создается основное окно приложения и настраивается
            var mainWindow = new WebSettingsWindow
                             {
                                 Top = 50,
                                 Left = 50
                             };

            Current.MainWindow = mainWindow;
            // Closing this window, by the user or by the timer, shuts the application down.
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

            // DispatcherTimer ticks on the UI thread, so the Tick handler may close MainWindow
            // directly.
            _checkMainProcessDispatcherTimer = new DispatcherTimer
                                                   {
                                                       Interval = new TimeSpan(0, 0, OperatorProcessInterval)
                                                   };
            _checkMainProcessDispatcherTimer.Tick += CheckMainProcessDispatcherTimer_Tick;
            _checkMainProcessDispatcherTimer.Start();
        }

        /// <summary>
        /// Установка темы.
        /// </summary>
        private void SetTheme()
        {
            var resourceDictionary = new ResourceDictionary
            {
                Source =
                    new Uri(
                    @"pack://application:,,,/GARVOLIX.Theme;component/Themes/" +
                    ApplicationSettings.Instance.ApplicationThemeNameUser + ".xaml", UriKind.RelativeOrAbsolute)
            };

            Current.Resources.MergedDictionaries.Add(resourceDictionary);

            // The DevExpress theme uses a separate setting, ApplicationThemeName, not the user
            // theme name used above.
            ThemeManager.ApplicationThemeName = ApplicationSettings.Instance.ApplicationThemeName;
        }

        private void CheckIeVersion()
        {
            var version = 7;

            // Reads the Version string of Internet Explorer under HKEY_LOCAL_MACHINE.
            var fullVersion = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer").GetValue("Version").ToString();
            var versions = fullVersion.Split('.');

            // "9.11.9600.0" gives 11, because the minor part is used when the major is 9 and the
            // minor is not 0; "9.0.8112.16421" gives 9, and "8.0.6001.18702" gives 8.
            if (versions[0].Equals("9") && !versions[1].Equals("0"))
                version = int.Parse(versions[1]);
            else
                version = int.Parse(versions[0]);

            // Any version other than 11 shows the warning; answering Yes continues startup.
            if (version != 11 && MessageBox.Show(string.Format(UiCoreResource.App_AttentionOperatingSystemInternetExplorerInstalled, version), UiCoreResource.App_Attention, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Интервал проверки существования главного процесса.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void CheckMainProcessDispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Throws ArgumentException when no process with this id is running; the returned
                // Process is not needed.
                Process.GetProcessById(_mainProcessId);
            }
            catch (ArgumentException)
            {
                MainWindow.Close();
            }
        }


        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only the outermost message goes to Logger; the file below describes the innermost
            // exception.
            Logger.Info(e.Exception.Message);
            var sb = new StringBuilder();
            var inner = e.Exception;
            // Stops at the innermost exception, so the outer wrappers' details are not written to
            // the file.
            while (inner.InnerException != null)
            {
                sb.Append("\n" + inner.Message);
                inner = inner.InnerException;
            }
            using (var writer = new StreamWriter(new FileStream(LogFileName, FileMode.OpenOrCreate)))
            {
                writer.WriteLine("Exception type={0}", inner.GetType().Name);
                var fileNotFoundException = inner as FileNotFoundException;
                if (fileNotFoundException != null)
                {
                    // For assembly load failures, FileName and FusionLog name the missing assembly
                    // and show the binding trace.
                    writer.WriteLine("FileName={0}", fileNotFoundException.FileName);
                    writer.WriteLine("FusionLog={0}", fileNotFoundException.FusionLog);
                }
                var fileLoadException = inner as FileLoadException;
                if (fileLoadException != null)
                {
                    writer.WriteLine("FileName={0}", fileLoadException.FileName);
                }
                writer.WriteLine("Message={0}", inner.Message);
                writer.WriteLine(inner.StackTrace);
            }
            // Marks the exception handled, so the dispatcher keeps running.
            e.Handled = true;
        }
    }

    namespace Starter
    {
        /// <summary>
        /// Services for windows process.
        /// </summary>
        internal class Starter : TaskClient.Starter
        {
            /// <summary>
            /// Запуск сервисов процесса.
            /// </summary>
            public override void Start(string[] args)
            {
                // Each Start builds a new kernel; the three modules register first, then the
                // facade binding is added.
                var ioc = new StandardKernel();

                IoCServiceViewModels.Instance.Register(ioc);
                IoCClient.Instance.Register(ioc);
                Controls.IoCControls.Instance.Register(ioc);

                ioc.Bind<IOperatorFacade>().To<OperatorFacadeContractContract>().InSingletonScope();

                // Runs before base.Start; its returned ServerMetadata is discarded.
                InitializatonServers();

                base.Start(args);

                // The service must be in ServiceHolder before StartHosts reads it to open the
                // endpoints.
                FillWcfServiceHolder();

                WcfStarter.StartHosts(ServiceHolder.Instance, WebSettingsEndpoint.EndPoint, null, null);
            }

            private static ServerMetadata InitializatonServers()
            {
                // When this returns null, ServerHolder is left unchanged and the lookup below can
                // come back empty.
                var configSystemFor = ConnectToServerHelper.FirstOrDefaultFromUrls(ClientParameters.ConfigurationServerList);
                if (configSystemFor != null)
                    ConfigurationServerListHelper.FillServerHolder(configSystemFor);

                GARVOLIX.Client.Wcf.ProcessManager.MainServerId = ClientParameters.ConfigurationServerId;

                var server = ServerHolder.Instance.Get(ClientParameters.ConfigurationServerId);
                if (server == null)
                {
                    // Startup fails when the configured server id is not among the held servers.
                    throw new BusinessLogicException(ViewModelsResource.Starter_ServerSpecifiedAuthorizationNotFound);
                }
                return server;
            }

            private void FillWcfServiceHolder()
            {
                ServiceHolder.Instance.Add(typeof(WebSettingsService), typeof(IWebSettingsFacade), "WebSettingsFacade", TransferMode.Buffered);
            }

        }
    }
}
