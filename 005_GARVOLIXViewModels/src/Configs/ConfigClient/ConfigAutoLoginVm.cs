/*
 * Edits the workstation's auto-start and auto-login settings and writes them both to the database
 * and to the local operator config file. Initialization fills the server and user lists from the
 * database and reads the autoLoginConfiguration section. It turns off a stored auto-login that the
 * database does not confirm, selects the matching server and user, and snapshots the values.
 * CanSave compares the current values with that snapshot. Save writes the database record, sets
 * startup registration, writes the file and takes a new snapshot, so CanSave reports no changes
 * until a value is edited again.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.AutoLoginConfiguration;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    /// <summary>
    /// Конфигурация автологина на клиентской машине
    /// </summary>
    public class ConfigAutoLoginVm : ViewModelBase, IConfigAutoLoginVm
    {
        /// <summary>
        /// Snapshot taken by InitializeOldValues after loading and after each save; CanSaveInternal
        /// compares the live properties with these four fields to detect unsaved changes.
        /// </summary>
        private bool _oldIsAutoEnter;
        private bool _oldIsAutoRun;
        private clConfigServer _oldSelectedServer;
        private clUser _oldUser;
        private bool _isAutoRun;
        private bool _isAutoEnter;
        private AsyncObservableCollection<clConfigServer> _servers;
        private clConfigServer _selectedServer;
        private string _selectedServerName;
        private AsyncObservableCollection<clUser> _users;
        private clUser _selectedUser;
        private string _selectedUserName;

        /// <summary>
        /// Both lists start empty, so bindings and the FirstOrDefault lookups in Initialization
        /// have a collection to search even when LoadServerList returns early.
        /// </summary>
        public ConfigAutoLoginVm()
        {
            Servers = new AsyncObservableCollection<clConfigServer>();
            Users = new AsyncObservableCollection<clUser>();
        }

        /// <summary>
        /// Автологин выбранного клиента
        /// </summary>
        public bool IsAutoEnter
        {
            get { return _isAutoEnter; }
            set
            {
                if (_isAutoEnter == value) return;
                _isAutoEnter = value;
                RaisePropertyChanged(() => IsAutoEnter);
            }
        }

        /// <summary>
        /// Автмаитический запуск приложения
        /// </summary>
        public bool IsAutoRun
        {
            get { return _isAutoRun; }
            set
            {
                if (_isAutoRun == value) return;
                _isAutoRun = value;
                RaisePropertyChanged(() => IsAutoRun);
            }
        }

        /// <summary>
        /// Сервера из базы данных
        /// </summary>
        public AsyncObservableCollection<clConfigServer> Servers
        {
            get { return _servers; }
            set
            {
                // No equality check here: every assignment, including the reload in
                // LoadServerList, replaces the collection and notifies bindings.
                _servers = value;
                RaisePropertyChanged(() => Servers);
            }
        }

        /// <summary>
        /// Пользователи из базы данных
        /// </summary>
        public AsyncObservableCollection<clUser> Users
        {
            get { return _users; }
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }

        /// <summary>
        /// Выбранный сервер
        /// </summary>
        public clConfigServer SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                // When the current selection is null the check is skipped, so assigning null again
                // still raises PropertyChanged; otherwise the type's Equals decides whether the
                // value is new.
                if (_selectedServer != null && _selectedServer.Equals(value)) return;
                _selectedServer = value;
                RaisePropertyChanged(() => SelectedServer);
            }
        }

        /// <summary>
        /// Выбранный пользователь
        /// </summary>
        public clUser SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                // Same rule as SelectedServer: an equal user is ignored only when a user is
                // already selected.
                if (_selectedUser != null && _selectedUser.Equals(value)) return;
                _selectedUser = value;
                RaisePropertyChanged(() => SelectedUser);
            }
        }

        /// <summary>
        /// Можно ли сохранять конфигурацию в файл
        /// </summary>
        public bool CanSave
        {
            // Computed on every read from the live values and the snapshot.
            get { return CanSaveInternal(); }
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialization()
        {
            // The lists are loaded before the section is read because CheckoutWithServerData and
            // the selections below search Servers and Users.
            LoadServerList();

            LoadUsersList();

            OperatorConfigFile configFile = ConfigFileDispatcher.Instance.GetConfigFile<OperatorConfigFile>();

            var section = configFile.GetSection<AutoLoginConfigurationSection>("autoLoginConfiguration");

            // If the section is absent, the properties keep their current values and only the
            // snapshot is refreshed.
            if (section != null)
            {
                IsAutoRun = section.AutoRun.Enable;

                // Runs before IsAutoEnter is read: when the database has no matching auto-login
                // record, it clears the section's Enable flag and address fields, so the stored
                // auto-login shows as off.
                CheckoutWithServerData(section.AutoEnter);

                IsAutoEnter = section.AutoEnter.Enable;

                if (section.AutoEnter.Enable)
                {
                    var serverElement = section.AutoEnter.Server;
                    var loginElement = section.AutoEnter.AutoLogin;

                    // Matched by ServerId and by Login; an id or login that is not in the lists
                    // gives null, and CanSave then stays false while IsAutoEnter is true.
                    SelectedServer = Servers.FirstOrDefault(x => x.ServerId == serverElement.ServerId);

                    SelectedUser = Users.FirstOrDefault(x => x.Login == loginElement.Login);
                }
                else
                {
                    SelectedServer = null;
                    SelectedUser = null;
                }
            }

            // Taken last so that the freshly loaded state counts as unchanged.
            InitializeOldValues();
        }

        /// <summary>
        /// Сохранение конфигурации в файл
        /// </summary>
        public void Save()
        {
            SaveInternal();
        }

        /// <summary>
        /// Загрузка пользхователей из базы данных
        /// </summary>
        private void LoadUsersList()
        {
            var retCol = clUser.GetAll();

            Users = new AsyncObservableCollection<clUser>(retCol.ToList());
        }

        /// <summary>
        /// Загрузка серверов из базы данных
        /// </summary>
        private void LoadServerList()
        {
            // Without a current configuration system id, the server list is left as it was, which
            // is empty on the first call.
            if (ClientParameters.CurrentConfigSystem == Guid.Empty)
                return;

            var db = clConfigSystem.GetByGuid(ClientParameters.CurrentConfigSystem, null);

            Servers = new AsyncObservableCollection<clConfigServer>(db.ConfigServers);
        }


        /// <summary>
        /// Инициализация начальных значений присутствия изменения 
        /// </summary>
        private void InitializeOldValues()
        {
            _oldIsAutoEnter = IsAutoEnter;
            _oldIsAutoRun = IsAutoRun;
            _oldSelectedServer = SelectedServer;
            _oldUser = SelectedUser;
        }

        /// <summary>
        /// Проверка можно ли сохранять
        /// </summary>
        private bool CanSaveInternal()
        {
            // With auto-login on, both a server and a user are required; for example, IsAutoEnter
            // true with no user selected returns false even if other values changed.
            if (IsAutoEnter)
            {
                if (SelectedServer == null) return false;
                if (SelectedUser == null) return false;
            }

            // Otherwise saving is allowed when any of the four values differs from the snapshot:
            // flipping only IsAutoRun from false to true gives true, and all values equal gives
            // false.
            return !(IsAutoEnter == _oldIsAutoEnter
                && IsAutoRun == _oldIsAutoRun
                && Equals(SelectedUser, _oldUser))
                || !Equals(SelectedServer, _oldSelectedServer);
        }

        /// <summary>
        /// Сохраниение конфигурации в файл
        /// </summary>
        private void SaveInternal()
        {
            // The database record is written first, even when auto-login is off. It gets the
            // server id, or Guid.Empty's text when no server is selected, and a null login when no
            // user is selected.
            var stationId = ClientParameters.ConfigurationServerId;

            //запись в бд конфигурации
            clAutoLoginClient.Save(stationId, SelectedServer == null ? Guid.Empty.ToString() : SelectedServer.ServerId,
                ClientParameters.IP, ClientParameters.WorkplaceName,
                IsAutoEnter, SelectedUser != null ? SelectedUser.Login : null);

            // Startup registration follows IsAutoRun on every save, not only when it changed.
            if (IsAutoRun)
                StartupHelper.Register();
            else
                StartupHelper.UnRegister();

            // These defaults are written to the file when auto-login is off: empty strings and
            // port 0.
            var protocol = string.Empty;
            var ip = string.Empty;
            ushort port = 0;
            var login = string.Empty;
            var serverId = string.Empty;

            if (IsAutoEnter)
            {
                if (SelectedServer != null)
                {
                    // The address and port known to ServerHolder take precedence; the ones stored
                    // with the selected server are used only when ServerHolder has no entry for
                    // that id.
                    var realServer = ServerHolder.Instance.Get(SelectedServer.ServerId);

                    ip = realServer != null ? realServer.IP : SelectedServer.IP;
                    port = realServer != null ? realServer.Port : SelectedServer.Port;
                    protocol = SelectedServer.Protocol;
                    serverId = SelectedServer.ServerId;

                }

                if (SelectedUser != null)
                {
                    login = SelectedUser.Login;
                }
            }

            // Writes the file-side settings, then refreshes the snapshot so CanSave reports no
            // changes.
            ClientParameters.RegisterAutoLoginConfig(IsAutoRun, IsAutoEnter, login, protocol, ip, port, serverId);

            InitializeOldValues();
        }

        /// <summary>
        /// Проверка бд, по данным из клиентской конфигурации, есть ли автологин для данной станции
        /// </summary>
        /// <param name="settings">Автологин в конфигурации на клиентской машине</param>
        private void CheckoutWithServerData(AutoEnterElement settings)
        {
            if (!settings.Enable) return;

            // If the configured server is not in the database list, the settings are left
            // untouched and kept as loaded.
            var server = Servers.FirstOrDefault(s => s.ServerId == settings.Server.ServerId);

            if (server == null)
            {
                return;
            }

            // The lookup passes the server's Guid, the station's configuration server id, its IP,
            // the workplace name and the stored login; a false result clears the settings.
            var result = clAutoLoginClient.HasRegisteredAutoLogin(ClientParameters.ConfigurationServerId,
                                                                  server.Guid.ToString(), ClientParameters.IP,
                                                                  ClientParameters.WorkplaceName,
                                                                  settings.AutoLogin.Login);

            if (!result)
            {
                EmptyAutoEnterSettings(settings);
            }
        }

        /// <summary>
        /// Пустой автологин
        /// </summary>
        /// <param name="settings">Автологин в конфигурации на клиентской машине</param>
        private void EmptyAutoEnterSettings(AutoEnterElement settings)
        {
            // Changes the element passed in; Initialization reads its Enable right after this, so
            // the view shows auto-login off with no server or user selected.
            settings.Enable = false;

            settings.Server.Ip = string.Empty;
            settings.Server.Port = 0;
            settings.Server.Protocol = string.Empty;
            settings.Server.ServerId = string.Empty;

            settings.AutoLogin.Login = string.Empty;
        }
    }
}
