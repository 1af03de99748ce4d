/*
 * Base view model for one step of the login dialog. It holds the user name, password, progress
 * message and busy flag bound by the view, and exposes login, manual-search, auto-search and close
 * commands. Derived steps supply Server. LoginInternal snapshots that server, validates it and
 * calls clAuthorizationManager.Login on a background task. CheckAutoLogin reads the operator
 * config file and logs in without a password when the server allows it. Both paths end in
 * SuccessLogged, which sets the main server and user context and then raises OnLogged; moving to
 * another step happens only by raising OnNextState with a new state object.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.AutoLoginConfiguration;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.MarshalObjects.WCF;


namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    /// <summary>
    /// Стратегия авторизации
    /// </summary>
    public abstract class AutorizationBaseState : ViewModelBase, IAutorizationBaseState
    {
        private string _loginError;
        private string _userName;
        private string _password;
        private string _message;
        private bool _isInProcessingFind;
        private DelegateCommand _loginCommand;
        private DelegateCommand _autoFindCommand;
        private DelegateCommand _manualCommand;
        private DelegateCommand _closeCommand;
        private Visibility _manualCommandVisibility;

        /// <summary>
        /// Server the login command acts on; each derived step decides how it is produced, and it
        /// may be null until a server is chosen.
        /// </summary>
        public abstract clConfigServer Server { get; }

        /// <summary>
        /// Ошибка при входе
        /// </summary>
        public string LoginError
        {
            get { return _loginError; }
            set
            {
                _loginError = value;

                RaisePropertyChanged(() => LoginError);
            }
        }

        /// <summary>
        /// Логин
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;

                RaisePropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;

                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Сообщение о процессе авторизации
        /// </summary>
        public string Message
        {
            get { return _message; }
            protected set
            {
                _message = value;

                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// В процессе поиска
        /// </summary>
        public bool IsInProcessingFind
        {
            get { return _isInProcessingFind; }
            set
            {
                _isInProcessingFind = value;

                RaisePropertyChanged(() => IsInProcessingFind);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки подтверждения выбранного сервера
        /// </summary>
        public DelegateCommand LoginCommand
        {
            // Created once on first read and then reused; its can-execute check is
            // CanLoginInternal.
            get { return _loginCommand ?? (_loginCommand = new DelegateCommand(LoginInternal, CanLoginInternal)); }
        }

        /// <summary>
        /// Видимость кнопки перехода в ручной режим поиска сервера
        /// </summary>
        public Visibility ManualCommandVisibility
        {
            get { return _manualCommandVisibility; }
            protected set
            {
                _manualCommandVisibility = value;

                RaisePropertyChanged(() => ManualCommandVisibility);
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки перехода в ручной режим поиска сервера
        /// </summary>
        public DelegateCommand ManualCommand
        {
            get { return _manualCommand ?? (_manualCommand = new DelegateCommand(ManualInternal, CanManualInternal)); }
        }

        /// <summary>
        /// Обработчик нажатия кнопки перехода в режим автопоиска поиска сервера
        /// </summary>
        public DelegateCommand AutoFindCommand
        {
            get { return _autoFindCommand ?? (_autoFindCommand = new DelegateCommand(AutoFindInternal, CanAutoFindInternal)); }
        }

        /// <summary>
        /// Команда отмены
        /// </summary>
        public DelegateCommand CloseCommand
        {
            // No can-execute predicate is given, so closing is always allowed.
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand(CloseInternal)); }
        }

        /// <summary>
        /// Инициализация состояния
        /// </summary>
        public virtual void Initialization() { }

        /// <summary>
        /// Проверка автологирования
        /// </summary>
        /// <returns>Удачно ли произошел вход в систему</returns>
        public bool CheckAutoLogin()
        {
            try
            {
                // Auto-login settings come from the autoLoginConfiguration section; a missing
                // section or a disabled AutoEnter returns false without contacting any server.
                OperatorConfigFile operatorConfig = ConfigFileDispatcher.Instance.GetConfigFile<OperatorConfigFile>();
                var autoCfgSection = operatorConfig.GetSection<AutoLoginConfigurationSection>("autoLoginConfiguration");
                if (autoCfgSection != null && autoCfgSection.AutoEnter.Enable)
                {

                    // Blocks this thread until GetServer finishes, which may include a search for
                    // a server that moved; null means the configured server could not be reached
                    // or located.
                    clConfigServer server = GetServer(autoCfgSection).Result;

                    if (server == null)
                        return false;

                    string login = autoCfgSection.AutoEnter.AutoLogin.Login;
                    // The server decides whether this login may enter without a password from this
                    // client's IP and workplace name; UserName is set only after that approval.
                    if (!clAutoLoginClient.IsCanAutoLogin(server, login, ClientParameters.IP, ClientParameters.WorkplaceName))
                        return false;

                    UserName = login;

                    SuccessLogged(server);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one surfaced through Task.Result, is logged and reported
                // as false rather than thrown.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Событие оказания фокуса для процесса авторизации
        /// </summary>
        public event StateHandler OnNextState;

        /// <summary>
        /// Событие закрытия от лица виджета авторизации
        /// </summary>
        public event EventHandler<EventArgs> OnClose;

        /// <summary>
        /// Событие успешно авторизовалась
        /// </summary>
        public event EventHandler OnLogged;

        /// <summary>
        /// Hands the next step to whoever listens on OnNextState; with no listener the request is
        /// dropped.
        /// </summary>
        protected virtual void RaiseOnNextState(IAutorizationBaseState newState)
        {
            if (OnNextState != null)
                OnNextState(newState);
        }

        /// <summary>
        /// Успешная авторизация
        /// </summary>
        /// <param name="selectedServer"></param>
        protected virtual void SuccessLogged(clConfigServer selectedServer)
        {
            // The previous main server is reset before the new id is set, then the chosen server's
            // configuration system is loaded so the server list helper can be refilled around it.
            ProcessManager.ResetMainServer();
            ProcessManager.MainServerId = selectedServer.ServerId;

            clConfigSystem configSystem = clConfigSystem.GetByGuid(selectedServer.ConfigSystemGuid, selectedServer);

            IoCServiceViewModels.Instance.Get<IConfigServerVm>().ResetCurrent();
            ConfigurationServerListHelper.Fill(configSystem, true, selectedServer.ServerId);
            // The user context is built from UserName, which auto-login sets just before calling
            // here; the metadata comes from ServerHolder under the same ServerId.
            var userContext = new DesktopUserContext(UserName);

            ServerMetadata serverMetadata = ServerHolder.Instance.Get(selectedServer.ServerId);
            ClientParameters.SetUserContext(userContext, serverMetadata);
            if (OnLogged != null)
                OnLogged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Процесс вызова поиска сервера
        /// </summary>
        /// <param name="isStart"></param>
        protected void ProccessFindServerExecute(bool isStart)
        {
            // Used by the search steps: true shows the searching message, while false shows the
            // not-found message instead of clearing it.
            IsInProcessingFind = isStart;

            Message = isStart
                ? Resources.FindServerControl_Processing
                : Resources.FindServerControl_ProcessingNotFounded;
        }

        protected virtual bool CanManualInternal()
        {
            return true;
        }

        protected virtual void ManualInternal()
        {
            // Each switch creates a fresh state object, so the new step starts with empty fields,
            // and the host widget then runs its Initialization.
            RaiseOnNextState(new FindServerManualState());
        }

        protected virtual bool CanAutoFindInternal()
        {
            return true;
        }

        protected virtual void AutoFindInternal()
        {
            // Passing true makes the automatic step search the network directly instead of first
            // restoring the last server from configuration.
            RaiseOnNextState(new FindServerAutoState(true));
        }

        protected void CloseInternal()
        {
            // The application shuts down only when a handler is attached to OnClose and a main
            // window exists; the handlers run first.
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
                if (Application.Current.MainWindow != null)
                    Application.Current.Shutdown();
            }
        }

        private bool CanLoginInternal()
        {
            // Example: an automatic step with no selected server returns false even with both
            // credentials typed, while the manual step always yields a server with a protocol, so
            // there only the credentials decide.
            return Server != null &&
                   !string.IsNullOrEmpty(Server.Protocol) &&
                   !string.IsNullOrEmpty(Password) &&
                   !string.IsNullOrEmpty(UserName);
        }

        private void LoginInternal()
        {
            // The busy flag and message are set on the calling thread before the task starts; the
            // finally block below clears them whatever the outcome.
            ProccessLoginExecute(true);

            // Server is read once here; the manual step builds a new object on every read, so the
            // task works on one snapshot even if the fields change meanwhile.
            var selectedServer = Server;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // A server that fails its availability check, or that belongs to the default
                    // configuration system, is rejected before any credentials are sent.
                    if (!selectedServer.IsCheckEnabled() || selectedServer.ConfigSystemGuid == ClientParameters.DefaultConfigSystem)
                    {
                        LoginError = Resources.AutorizationBaseState_ServerNotFounded;
                        return;
                    }

                    // An empty ConfigSystemGuid means the system is not yet known, as with a
                    // server typed by hand, so the server is fetched by URL to check its system;
                    // the fetched object is used only for this check.
                    if (selectedServer.ConfigSystemGuid == Guid.Empty)
                    {
                        clConfigServer configServer = clConfigServer.GetByUrl(selectedServer.Url);
                        if (configServer.ConfigSystemGuid == ClientParameters.DefaultConfigSystem)
                        {
                            LoginError = Resources.AutorizationBaseState_ServerNotFounded;
                            return;
                        }
                    }

                    // A refused login sets LoginError and returns, and the finally block still
                    // clears the busy state.
                    if (!clAuthorizationManager.Login(selectedServer, UserName, Password))
                    {
                        LoginError = Resources.AutorizationBaseState_LogginError;
                        return;
                    }

                    SuccessLogged(selectedServer);
                }
                catch (Exception ex)
                {
                    // Exceptions are only logged, so LoginError keeps whatever value it had
                    // before.
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                }
                finally
                {
                    ProccessLoginExecute(false);
                }
            });
        }

        private void ProccessLoginExecute(bool isStart)
        {
            IsInProcessingFind = isStart;

            // Unlike the search variant, finishing a login clears the message.
            Message = isStart
                ? Resources.AutorizationState_ProcessLoginnig
                : string.Empty;
        }

        private System.Threading.Tasks.Task<clConfigServer> GetServer(AutoLoginConfigurationSection section)
        {
            // Runs as a task so CheckAutoLogin can wait on it; the result is null when the server
            // cannot be found.
            return System.Threading.Tasks.Task<clConfigServer>.Factory.StartNew(() =>
            {
                AutoRunElement autoRun = section.AutoRun;
                AutoEnterElement autoEnter = section.AutoEnter;
                ServerElement server = section.AutoEnter.Server;

                clConfigServer selectedServer;
                string uri = WCFAutomationHelper.GetUri(server.Protocol, server.Ip, server.Port);

                // A search for the server by id starts only when the endpoint stored in the config
                // fails its check.
                if (!clConfigServer.IsCheckEnabled(server.Protocol, server.Ip, server.Port))
                {
                    IUpdaterServerIp updateIp = IoCServiceViewModels.Instance.Get<IUpdaterServerIp>();
                    ServerMetadata meta = new ServerMetadata(uri, server.ServerId);

                    GARVOLIX.Task.Core.Wcf.Holders.NetworkContext networkContext;
                    // On success the updater leaves the server's current address in meta; on
                    // failure within the 5000 limit, auto-login ends with null.
                    if (!updateIp.FindAndUpdateUrl(meta, out networkContext, 5000))
                        return null;

                    uri = meta.Address;

                    // The found protocol, IP and port are written back into the auto-login
                    // settings, while the run and enter flags and the login keep their configured
                    // values.
                    ClientParameters.RegisterAutoLoginConfig(autoRun.Enable, autoEnter.Enable, autoEnter.AutoLogin.Login,
                                                              meta.Config.Protocol, meta.IP, meta.Port, meta.ServerId);


                }

                // Whichever URI is current, configured or updated, is resolved into the server
                // description that is returned.
                selectedServer = clConfigServer.GetByUrl(uri);
                return selectedServer;
            });
        }
    }
}
