/*
 * Backs the server-parameters tab. It follows the selection in the server list and feeds the
 * selected clConfigServer, with its retranslator and integration parts, to four settings view
 * models. On save it collects their results back into one server object. The constructor
 * subscribes to the list's selection event, and the _currentServer field decides whether a
 * selection change reloads the settings. After a save, the owning configuration system is fetched
 * again and passed to ConfigurationServerListHelper.
 */
#region Using Directives

using DevExpress.Xpf.Mvvm;

using GARVOLIX.Client.Configs;

using GARVOLIX.Task.Core.DiscoveryServers;

using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.ViewModels.ListServers;

#endregion

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
    /// <summary>
    ///     Модель представлени информации о Конфигурационном сервера
    /// </summary>
    public class ConfigServerVm : IConfigServerVm
    {
        #region Fields

        /// <summary>
        /// Выбранный сервер
        /// </summary>
        private clConfigServer _currentServer;

        /// <summary>
        /// Команда сохранения настроек
        /// </summary>
        private DelegateCommand _saveCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="listServersControlVm">список серверов</param>
        /// <param name="settingsServerVm">Настройки Сервера</param>
        /// <param name="settingsRetranslatorVm">Настройки ретрансляции данных</param>
        /// <param name="settingsTcpIntegrationVm">Настройки синхронизации</param>
        /// <param name="settingsHttpIntegrationVm">Настройки синхронизации через http</param>
        public ConfigServerVm(IListServersControlVm listServersControlVm, ISettingsServerVm settingsServerVm, ISettingsRetranslatorVm settingsRetranslatorVm, ISettingsTcpIntegrationVm settingsTcpIntegrationVm, ISettingsHttpIntegrationVm settingsHttpIntegrationVm)
        {
            ListServersControlVm = listServersControlVm;
            SettingsServerVm = settingsServerVm;
            SettingsRetranslatorVm = settingsRetranslatorVm;
            SettingsTcpIntegrationVm = settingsTcpIntegrationVm;
            SettingsHttpIntegrationVm = settingsHttpIntegrationVm;
            // From here on, each change of the list's selection goes through the handler below.
            ListServersControlVm.OnSelectedServerChanged += ListServersControlVm_OnSelectedServerChanged;
        }

        /// <summary>
        /// A selection equal to the current server changes nothing. When the selection is cleared,
        /// _currentServer becomes null and Initialization finds no server and returns, so the
        /// settings view models keep the previous server's values.
        /// </summary>
        private void ListServersControlVm_OnSelectedServerChanged(object sender, System.EventArgs e)
        {
            // SelectedServer becomes null when the selection in the list is cleared.
            if (ListServersControlVm == null || object.Equals(ListServersControlVm.SelectedServer, _currentServer))
                return;
            _currentServer = ListServersControlVm.SelectedServer;
            Initialization();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Список конфигурационых серверов
        /// </summary>
        public IListServersControlVm ListServersControlVm { get; private set; }

        /// <summary>
        /// Настройки Сервера
        /// </summary>
        public ISettingsServerVm SettingsServerVm { get; private set; }
        /// <summary>
        /// Настройки Ретрансляции
        /// </summary>
        public ISettingsRetranslatorVm SettingsRetranslatorVm { get; private set; }
        /// <summary>
        /// Настройки Синхронизации
        /// </summary>
        public ISettingsTcpIntegrationVm SettingsTcpIntegrationVm { get; private set; }

        /// <summary>
        /// Settings for integration over HTTP; Initialization gives it the same ConfigIntegration
        /// object as the TCP settings.
        /// </summary>
        public ISettingsHttpIntegrationVm SettingsHttpIntegrationVm { get; private set; }

        #endregion

        #region Commands

        /// <summary>
        /// Команда сохранения данных
        /// </summary>
        public DelegateCommand SaveCommand
        {
            // Created once; CanSaveInternal serves as its can-execute check.
            get { return _saveCommand ?? (_saveCommand = new DelegateCommand(SaveInternal, CanSaveInternal)); }
        }

        #endregion

        public void Initialization()
        {
            // A null current server falls back to the list's selection, which is how the first
            // call and calls after ResetCurrent pick a server.
            if (_currentServer == null)
            {
                _currentServer = ListServersControlVm.SelectedServer;
            }
            if (_currentServer == null)
                return;
            var server = _currentServer;

            // Each view model gets only its own part: the server itself, its retranslator config
            // or its integration config.
            SettingsServerVm.Initialization(server);
            SettingsRetranslatorVm.Initialization(server.ConfigRetranslator);
            SettingsTcpIntegrationVm.Initialization(server.ConfigIntegration);
            SettingsHttpIntegrationVm.Initialization(server.ConfigIntegration);
        }

        public void ResetCurrent()
        {
            // After this, the next selection change reloads the settings even if the same server
            // is picked, because the handler compares against null.
            _currentServer = null;
        }

        #region ITabHeader

        public string Header { get { return Resources.AppMenuItemListVm_ConfigSystemVm_ServerParams; } }

        #endregion

        private bool CanSaveInternal()
        {
            // While a server is selected, saving requires the configuration server, looked up by
            // ClientParameters.ConfigurationServerId, to be active.
            if (ListServersControlVm.SelectedServer != null && !ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId).IsActive)
            {
                return false;
            }

            // A validation error in any of the four view models blocks saving, and so does a name
            // error in the server settings.
            if (SettingsServerVm.HasValidationError ||
                SettingsServerVm.HasValidationErrorName ||
                SettingsRetranslatorVm.HasValidationError ||
                SettingsTcpIntegrationVm.HasValidationError || SettingsHttpIntegrationVm.HasValidationError)
            {
                return false;
            }

            // Example: all four view models are valid but none reports IsEdit, so the result is
            // false because there is nothing to save.
            if (!SettingsServerVm.IsEdit &&
                !SettingsRetranslatorVm.IsEdit &&
                !SettingsTcpIntegrationVm.IsEdit 
                && !SettingsHttpIntegrationVm.IsEdit)
            {
                return false;
            }

            return true;
        }

        private void SaveInternal()
        {
            // The server settings view model supplies the base object; the other results are
            // attached to it before Save.
            var server = SettingsServerVm.GetResult();
            server.SetEdited();
            server.ConfigRetranslator = SettingsRetranslatorVm.GetResult();
            server.ConfigIntegration = SettingsTcpIntegrationVm.GetResult();
            // Both integration view models return a value for ConfigIntegration; this assignment
            // comes last, so its result is the one saved.
            server.ConfigIntegration = SettingsHttpIntegrationVm.GetResult();
            server.Save();
            // The owning system is fetched again by the saved server's guid, so the list helper
            // works from the system as stored after the save.
            var configSystem = clConfigSystem.GetByGuid(server.ConfigSystemGuid, null);
            ConfigurationServerListHelper.Fill(configSystem, false);
        }
    }
}
