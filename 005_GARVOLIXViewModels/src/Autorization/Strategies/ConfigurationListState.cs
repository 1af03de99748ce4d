/*
 * Authorization step that lists configuration systems found on configuration servers, so the user
 * can pick one before logging in. The constructor hooks the discovery Complete event.
 * Initialization then takes one of three paths. It may fill the list straight from the URLs given.
 * It may jump to LoginInputState when the current configuration is found on a known server with
 * this client's IP. Otherwise it starts a background search whose completion fills the list.
 * FillSource turns URLs into unique, non-default configurations and falls back to
 * FindServerAutoState when none remain. The first command continues to login with the selection,
 * and the second switches to manual server search.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Client.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Logger;

#endregion

namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    /// <summary>
    /// Стратегия для списка конфигураций 
    /// </summary>
    public class ConfigurationListState : AutorizationBaseState
    {
        /// <summary>
        /// Search time limit handed to _serverDiscovery.Find.
        /// </summary>
        private const int TIME_FIND_SERVER = 10000;

        /// <summary>
        /// The Complete handler is attached in the constructor and is never detached in this class.
        /// </summary>
        private readonly IServerDiscoveryBase _serverDiscovery =
            IoCServiceViewModels.Instance.Get<IServerDiscoveryBase>();

        /// <summary>
        /// When true, Initialization fills the list only from the constructor URLs, skipping the
        /// auto-login check and the network search.
        /// </summary>
        private readonly bool _isSetFinalState;

        /// <summary>
        /// Grows only: FillSource appends to it, so entries from earlier fills are kept.
        /// </summary>
        private readonly ObservableCollection<clConfigSystem> _source = new ObservableCollection<clConfigSystem>();

        private clConfigSystem _selectedValue;

        /// <summary>
        /// Replaced by the discovery result on each successful search.
        /// </summary>
        private List<String> _urls = new List<string>();

        public ObservableCollection<clConfigSystem> Source
        {
            get { return _source; }
        }

        public clConfigSystem SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                _selectedValue = value;
                RaisePropertyChanged("SelectedValue");
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="urls">Список url конфигурационных серверов</param>
        /// <param name="isSetFinalState">Состояние изменения финального состояния на корретное</param>
        public ConfigurationListState(List<String> urls, bool isSetFinalState = false)
        {
            _urls = urls;

            _isSetFinalState = isSetFinalState;

            //Регистрируем событие поиска серверов в сети (для новых конфигураций)
            _serverDiscovery.Complete += serverDiscovery_Complete;
        }

        /// <summary>
        /// Обработчик события завершения поиска серверов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void serverDiscovery_Complete(object sender, ServerFindCompleteEventArgs e)
        {
            // An empty search result leaves the list untouched and goes straight to automatic
            // server search.
            if (e.Urls.Count == 0)
            {
                RaiseOnNextState(new FindServerAutoState(true));
                return;
            }

            // FillSource adds to the existing list. A configuration already present is skipped by
            // its Guid.
            _urls = e.Urls;
            FillSource();
        }

        #region Implementation of AutorizationBaseState

        public override String FirstCommandName
        {
            get { return Resources.AutorizationState_Continue; }
        }

        protected override bool CanFirstInternal()
        {
            return SelectedValue != null;
        }

        protected override void FirstInternal()
        {
            // Guards against the command being run without a selection, even though
            // CanFirstInternal already blocks that case.
            if (SelectedValue == null)
                return;

            RaiseOnNextState(new LoginInputState(SelectedValue));
        }

        public override String SecondCommandName
        {
            get { return Resources.AutorizationState_FindManual; }
        }

        protected override void SecondInternal()
        {
            RaiseOnNextState(new FindServerManualState());
        }

        public override void Initialization()
        {
            // Runs synchronously on the caller's thread. Any error per URL is logged and that URL
            // is skipped.
            if (_isSetFinalState)
            {
                FillSource();
                return;
            }

            //Если в списке серверов Добавления и Редактирования список пуст
            //и имеются конфигурационные сервера, имеют конфигурацию с текущим пользователем
            //то мы сразу же перезодим на форму ввода пароля
            if (ClientParameters.CurrentConfigSystem != Guid.Empty && ServerHolder.Instance.GetCount() == 0)
            {
                // Проверяем сервер на то, что конфигурация совпадает и что пользователь является клиентом на этом сервере
                clConfigServer cs;
                clConfigSystem cservsystem;
                // Checks servers in list order and stops at the first one that has the current
                // configuration and lists this client's IP. An exception from one server is logged
                // and the loop moves on to the next.
                foreach (string ss in ClientParameters.ConfigurationServerList)
                {
                    try
                    {
                        cs = clConfigServer.GetByUrl(ss);
                        if (cs != null)
                        {
                            cservsystem = clConfigSystem.GetByGuid(ClientParameters.CurrentConfigSystem, cs);
                            // ConfigClients may be null, so it is checked before Any is called.
                            if (cservsystem != null && cservsystem.ConfigClients != null &&
                                cservsystem.ConfigClients.Any(cc => cc.IP.Equals(ClientParameters.IP)))
                                {
                                    RaiseOnNextState(new LoginInputState(cservsystem));
                                    return;
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                }
            }

            //Ищем серверы для заполнения и отображения
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    ProccessExecute(true);
                    _serverDiscovery.Find(TIME_FIND_SERVER);
                }
                catch (Exception)
                {
                    // On failure, the busy flag is cleared and the not-found message is shown.
                    ProccessExecute(false);
                }
            });
        }

        protected override void ProccessExecute(bool isStart)
        {
            IsInProcessingFind = isStart;
            // True shows the busy flag and processing message. False clears the flag and sets the
            // other resource message.
            Message = isStart ? Resources.ConfigurationListState_Processing : Resources.ConfigurationListState_ProcessingNotFounded;
        }

        #endregion

        #region Private Methods

        private void FillSource()
        {
            clConfigSystem configSystem;
            foreach (var url in _urls)
            {
                try
                {
                    var configServer = clConfigServer.GetByUrl(url);
                    // A null or failing lookup throws on this line and is caught below, so only
                    // that URL is skipped.
                    configServer.IsActive = true;

                    // Конфигурация сервера не должна быть конфигурацией по умолчанию
                    if (configServer.ConfigSystemGuid != Guid.Empty &&
                        configServer.ConfigSystemGuid != ClientParameters.DefaultConfigSystem &&
                        _source.All(s => s.Guid != configServer.ConfigSystemGuid))
                    {
                        configSystem = clConfigSystem.GetByGuid(configServer.ConfigSystemGuid, configServer);
                        if (configSystem != null)
                        {
                            _source.Add(configSystem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                }
            }

            // If no usable configuration remains, control passes to automatic server search
            // instead of showing an empty list.
            if (_source.Count == 0)
            {
                RaiseOnNextState(new FindServerAutoState(true));
                return;
            }
            ProccessExecute(false);
        }

        #endregion
    }
}
