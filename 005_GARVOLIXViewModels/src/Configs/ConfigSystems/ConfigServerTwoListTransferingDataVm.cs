/*
 * Drives a two-list editor for which servers belong to a configuration system. Load fills one list
 * with the system's servers and the other with servers found by a background query, then hands
 * both to the base class. Moves between the lists go through the overridden hooks. These keep the
 * server whose id is ClientParameters.ConfigurationServerId from leaving the left list, check
 * version and reachability before servers enter it, and ask for confirmation before inactive
 * servers leave it. The additional command opens a manual-add window through a caller-set delegate
 * and applies the same version check before placing the server in the left list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Data;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.TwoListTransferingData;
using System.Collections.ObjectModel;
using GARVOLIX.MarshalObjects.Tasks.Configs;
using GARVOLIX.TaskClient.Tasks;

#endregion

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
    public class ConfigServerTwoListTransferingDataVm : TwoListTransferingDataVm<ConfigServerTransferingData>, IConfigServerTwoListTransferingDataVm
    {
        #region Fields

        /// <summary>
        /// Created on the first read of AdditionalCommand and reused afterwards.
        /// </summary>
        private DelegateCommand _additionalCommand;

        #endregion

        #region Properties

        public ConfigServerTransferingData LeftSelectedItem
        {
            // Returns the first selected item, or null when nothing is selected; Cast throws if
            // the selection holds an object of another type.
            get { return SelectedLeft.Cast<ConfigServerTransferingData>().FirstOrDefault(); }
            set
            {
                // A new list replaces the whole selection, so setting this property selects at
                // most one item and a null value clears the selection.
                SelectedLeft = new List<object>();
                if (value != null)
                    SelectedLeft.Add(value);
                RaisePropertyChanged(() => LeftSelectedItem);
            }
        }

        public ConfigServerTransferingData RightSelectedItem
        {
            // Same single-item view over the right-hand selection as LeftSelectedItem gives over
            // the left one.
            get { return SelectedRight.Cast<ConfigServerTransferingData>().FirstOrDefault(); }
            set
            {
                SelectedRight = new List<object>();
                if (value != null)
                    SelectedRight.Add(value);
                RaisePropertyChanged(() => RightSelectedItem);
            }
        }

        /// <summary>
        /// Открытие окна ручного добавления сервера
        /// </summary>
        public Func<clConfigServer> OpenManualAddServerToSystemWindow { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConfigServerTwoListTransferingDataVm(string leftName, string rightName, bool isReadOnly = false)
            : base(leftName, rightName, isReadOnly)
        {
            // The move-right tooltip starts in its allowed form; CanMoveRightInternal switches it
            // when the configuration server is the only selected item.
            MoveLeftToolTip = Resources.ConfigServerTwoListTransferingDataVm_MoveLeftToolTip;
            MoveRightToolTip = Resources.ConfigServerTwoListTransferingDataVm_CanMoveRightToolTip;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Загрузка в сериализованные данные
        /// </summary>
        public void Load(clConfigSystem configSystem)
        {
            // While a load is in progress, further calls return at once, so two background loads
            // never run together.
            if (IsLoading) return;

            IsLoading = true;

            // The query runs on a thread-pool task, so Load returns before the lists are filled.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // First throws when no server of the system passes IsCheckEnabled; the catch
                    // below logs that, and Initialization is then skipped.
                    var configServer = configSystem.ConfigServers.First(cs => cs.IsCheckEnabled());
                    // The enabled server's id is the input to the synchronous query, whose Servers
                    // are wrapped as clConfigServer objects for the second collection.
                    var result = FindServerWithoutConfigurationTask.RunSync(configServer.ServerId);
                    var source = ToObservableCollection(configSystem.ConfigServers);
                    var destination = ToObservableCollection(result.Servers.Select(mConfigServer => new clConfigServer(mConfigServer)).ToList());

                    // The system's own servers are passed as source and the found servers as
                    // destination.
                    Initialization(source, destination);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                }
                finally
                {
                    // Cleared even after an error, so a later Load is not blocked.
                    IsLoading = false;
                }
            });
        }

        protected override void MoveLeftInternal()
        {
            // Servers entering the left list must first pass the version check against the left
            // list, then the reachability check; either failure stops the move before the base
            // class touches the lists.
            if (CheckAddServerVersion(SourceLeft, SelectedRightData))
                return;
            if (!CheckAvailableServer(SelectedRightData))
                return;
            base.MoveLeftInternal();
        }

        protected override bool CanMoveRightInternal()
        {
            var selectedServers = SelectedLeft.Cast<IConfigServerTransferingData>().ToList();
            var canMoveRight = selectedServers.Count > 0;

            // Only a selection of exactly one item that is the configuration server is refused.
            // Example: selecting that server alone gives false; selecting it with one other server
            // gives true, and MoveNode then moves only the other server.
            var isConfigurationServer = canMoveRight && selectedServers.Count == 1 && selectedServers[0].ConfigServer.ServerId == ClientParameters.ConfigurationServerId;

            // Evaluating the guard also updates the tooltip, so the tooltip follows the current
            // selection each time the command state is queried.
            MoveRightToolTip = isConfigurationServer
                ? Resources.ConfigServerTwoListTransferingDataVm_CantMoveRightToolTip
                : Resources.ConfigServerTwoListTransferingDataVm_CanMoveRightToolTip;
            return canMoveRight && !isConfigurationServer;
        }

        protected override void MoveRightInternal()
        {
            // The && short-circuits, so the confirmation box appears only when at least one
            // selected server is inactive; Cancel aborts the whole move.
            if (SelectedLeft.Cast<ConfigServerTransferingData>().Any(cs => !cs.ConfigServer.IsActive)
                && MessageBoxTask.RunTask(
                        Resources.ConfigServerTwoListTransferingDataVm_MoveRightOfflineServer, true) ==
                    DialogResultForm.Cancel)
                return;
            base.MoveRightInternal();
        }

        protected override void MoveNode(ObservableCollection<ConfigServerTransferingData> selectedSource, ObservableCollection<ConfigServerTransferingData> source, ObservableCollection<ConfigServerTransferingData> destionation)
        {
            // Direction is found by reference equality with the left collection: true means
            // servers are leaving the left list.
            var leftToRightMove = _sourceLeft == source;
            // A copy is iterated because the loop removes items from selectedSource itself.
            foreach (var node in selectedSource.ToList())
            {
                // Нельзя перядавать исключаемый сервер того конфигурационного сервера с которого производим проверку
                // Т.к. иначе он удалит себя из системы и не даст сделать назначение устройств в перерыве между 
                if (leftToRightMove && node.ConfigServer.ServerId == ClientParameters.ConfigurationServerId)
                    continue;

                // A node whose Key already exists in the destination stays in its list and stays
                // selected; otherwise it leaves both the selection and its list.
                if (destionation.All(ds => ds.Key != node.Key))
                {
                    destionation.Add(node);
                    selectedSource.Remove(node);
                    source.Remove(node);
                }
            }
        }


        protected override void MoveAll(ObservableCollection<ConfigServerTransferingData> source, ObservableCollection<ConfigServerTransferingData> destionation)
        {
            // Direction is decided the same way as in MoveNode.
            var leftToRightMove = _sourceLeft == source;
            foreach (var node in source.ToList())
            {
                // Нельзя перядавать исключаемый сервер того конфигурационного сервера с которого производим проверку
                // Т.к. иначе он удалит себя из системы и не даст сделать назначение устройств в перерыве между 
                if (leftToRightMove && node.ConfigServer.ServerId == ClientParameters.ConfigurationServerId)
                    continue;

                if (destionation.All(ds => ds.Key != node.Key))
                {
                    destionation.Add(node);
                }

                // Unlike MoveNode, the node leaves the source even when its Key is already in the
                // destination, so the duplicate is dropped rather than kept; only the skipped
                // configuration server remains behind.
                source.Remove(node);
            }
        }

        public override DelegateCommand AdditionalCommand
        {
            get { return _additionalCommand ?? (_additionalCommand = new DelegateCommand(ManualAddServerToSystemInternal)); }
        }

        public override Visibility AdditionalCommandVisibility
        {
            get { return Visibility.Visible; }
        }

        public override string AdditionalCommandCaption
        {
            get { return Resources.ConfigServerTwoListTransferingDataVm_ManualAddServerToSystem; }
        }

        /// <summary>
        /// Wraps each server in a transfer item, keeping list order; an empty list gives an empty
        /// collection.
        /// </summary>
        private ObservableCollection<ConfigServerTransferingData> ToObservableCollection(List<clConfigServer> list)
        {
            var collection = new ObservableCollection<ConfigServerTransferingData>();
            foreach (var cs in list)
            {
                collection.Add(new ConfigServerTransferingData(cs));
            }
            return collection;
        }

        private void ManualAddServerToSystemInternal()
        {
            // Without a window delegate, or when the window returns null, the command does
            // nothing.
            if (OpenManualAddServerToSystemWindow != null)
            {
                var result = OpenManualAddServerToSystemWindow();
                if (result != null)
                {
                    // The wrapper is built first because the version check works on
                    // IConfigServerTransferingData items.
                    var newServer = new ConfigServerTransferingData(result);
                    // Проверка добавляемого сервера по версиям
                    if (CheckAddServerVersion(SourceLeft, new List<IConfigServerTransferingData> { newServer }))
                        return;
                    // Добавление в левый список
                    var remove = SourceRight.FirstOrDefault(cs => cs.ConfigServer.Equals(result));
                    // The server is removed from the right list so it cannot appear in both lists;
                    // matching uses ConfigServer.Equals, not Key.
                    if (remove != null)
                        SourceRight.Remove(remove);
                    // The server is added only if the left list does not already hold it. Unlike
                    // MoveLeftInternal, this path makes no reachability check.
                    if (!SourceLeft.Any(cs => cs.ConfigServer.Equals(result)))
                        SourceLeft.Add(newServer);
                }
            }
        }

        /// <summary>
        /// Проверка на совпадение версий сервера с переносимыми серверами
        /// </summary>
        /// <param name="etalon">Перечисление с серверами с которыми собираемся проверять</param>
        /// <param name="added">Добавляемые сервера</param>
        private bool CheckAddServerVersion(IEnumerable<IConfigServerTransferingData> etalon,
            IEnumerable<IConfigServerTransferingData> added)
        {
            // This is the highest version among servers already in the current system that report
            // a version. If none do, Max over an empty sequence of Version returns null. A null or
            // empty version string counts as missing and is skipped here.
            var currentVersion =
                etalon.Where(item => item.ConfigServer.ConfigSystemGuid == ClientParameters.CurrentConfigSystem &&
                                     !string.IsNullOrEmpty(item.Version))
                    .Select(item => new Version(item.Version))
                    .Max(version => version);

            // Only servers from another system are checked. Servers of the current system pass
            // whatever their version. A null or empty version string counts as missing.
            var newWithoutVersionServer = added.FirstOrDefault(item =>
                                            item.ConfigServer.ConfigSystemGuid != ClientParameters.CurrentConfigSystem && string.IsNullOrEmpty(item.Version));

            // Missing versions are reported before lower ones, and only the first offending server
            // is shown.
            if (newWithoutVersionServer != null)
            {
                ShowMessage(newWithoutVersionServer, currentVersion);
                return true;
            }
            // Example: current-system versions 2.1 and 2.3 give currentVersion 2.3; an added
            // server from another system with 2.2 is reported, while 2.3 or 3.0 passes. Version
            // comparison ranks null lowest, so when no current-system server has a version,
            // nothing is reported here.
            var newLowerServer = added.FirstOrDefault(item =>
                item.ConfigServer.ConfigSystemGuid != ClientParameters.CurrentConfigSystem && item.Version != string.Empty && new Version(item.Version) < currentVersion);
            if (newLowerServer != null)
            {
                ShowMessage(newLowerServer, currentVersion);
                return true;
            }
            // False means every added server may be moved; callers stop the operation on true.
            return false;
        }

        /// <summary>
        /// Вывод ошибки добавления сервера 
        /// </summary>
        /// <param name="newServer">Новый сервер</param>
        /// <param name="currentVersion">Максимальная версия сервера</param>
        private void ShowMessage(IConfigServerTransferingData newServer, Version currentVersion)
        {
            // string.Format prints a null currentVersion as empty text.
            var message = string.Format(Resources.MistakeServerError, newServer.DisplayName, currentVersion, newServer.Version);
            MessageBoxTask.RunTask(message, isDialog: false);
        }

        /// <summary>
        /// Проверка перемещаемых серверов на доступность
        /// </summary>
        private bool CheckAvailableServer(ObservableCollection<ConfigServerTransferingData> selectedRightData)
        {
            var result = new List<ConfigServerTransferingData>();
            foreach (var cfgServer in selectedRightData)
            {
                // Servers known to the holder are judged by its IsActive flag; unknown ones are
                // probed directly by protocol, address and port.
                var server =
                    GARVOLIX.Task.Core.DiscoveryServers.ServerHolder.Instance.Get(cfgServer.ConfigServer.ServerId);
                if (server == null)
                {
                    var check = clConfigSystem.CheckManualAddServer(cfgServer.ConfigServer.Protocol, cfgServer.IPRemote,
                        cfgServer.Port);
                    if (!check.IsSuccess)
                    {
                        result.Add(cfgServer);
                    }
                }
                else
                {
                    if (!server.IsActive)
                    {
                        result.Add(cfgServer);
                    }
                }
            }
            // One generic message is shown however many servers failed, and the whole move is
            // refused.
            if (result.Count > 0)
            {
                var msg = new System.Text.StringBuilder();
                msg.AppendFormat(Resources.NotAvailableServerItem);
                MessageBoxTask.RunTask(msg.ToString(), isDialog: false);
                return false;
            }
            return true;
        }

        #endregion
    }
}
