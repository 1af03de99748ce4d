/*
 * Lists configured servers in a grid, and adds a server when a node-state event reports an active
 * server that is not yet listed. The constructor subscribes to the event producer, defines the
 * columns and watches FilterItems, so the check state and IsThreeState are re-announced whenever
 * the filtered rows change. Servers added from events are watched the same way through their
 * PropertyChanged. Revert and Apply are enabled while any server in Source has edits, and Dispose
 * ends the event subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Utilities;
using System.Collections.Specialized;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Servers
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
    /// <summary>
    /// клас вью модели отвечающий за представление списка серверов
    /// </summary>
    public class ServersVm : GridViewModelBase<clConfigServer>, IServersVm, IEventConsumer, IDisposable
    {
        #region Public Properties
        bool _showAutoFilterRow;

        /// <summary>
        /// вспомогательное свойство указывающее - объекты какого из типов проекта надо отображать
        /// </summary>
        bool? _isChecked;

        /// <summary>
        /// Метод возвращающий выбранные по фильтрам записи
        /// </summary>
        public ObservableCollection<clConfigServer> CurrentRecords
        {
            get
            {
                // Filtered rows are returned when there are any; an empty filter result returns
                // the whole Source. For example, 0 filtered rows out of 12 gives all 12.
                return FilterItems.Count > 0 ? FilterItems : Source;
            }
        }
        #endregion

        /// <summary>
        /// метод вычисляющий общее кол-во серверов
        /// </summary>
        public string ServerCountMessage
        {
            get
            {
                // Counts Source, not the filtered rows, so the message does not change with
                // filtering.
                return string.Format(Resources.ServersVm_TotalObject, Source.Count);
            }
        }

        /// <summary>
        /// метод получения/установки дополнительной строки с условиями поиска в таблице
        /// </summary>
        public bool ShowAutoFilterRow
        {
            get { return _showAutoFilterRow; }
            set
            {
                _showAutoFilterRow = value;
                RaisePropertyChanged("ShowAutoFilterRow");
            }
        }

        /// <summary>
        /// Always false, so the check box has no indeterminate state; it is still re-announced on
        /// filter and server changes.
        /// </summary>
        public bool IsThreeState { get { return false; } }
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// Handle for the event subscription taken in the constructor and released in Dispose.
        /// </summary>
        private readonly EventSubscription _eventProducerClient = null;

        #region Construction
        /// <summary>
        /// Конструктор
        /// </summary>
        public ServersVm()
        {
            _eventProducerClient = EventProducer.Instance.Subscribe(this);
 
            Columns = new ObservableCollection<Column>
                    {
                        new Column
                            {
                                FieldName = "IP",
                                Header = Resources.ServersVm_Column_IP
                            },
                        new Column
                            {
                                FieldName = "Port",
                                Header = Resources.ServersVm_Column_Port
                            },
                        new Column
                            {
                                FieldName = "Name",
                                Header = Resources.ServersVm_Column_Name
                            },

                        new Column
                            {
                                FieldName = "IsActiveString",
                                Header = Resources.ServersVm_Column_IsActiveString,
                                Width=100
                            }
                    };

            FilterItems.CollectionChanged += FilterItems_CollectionChanged;

            SetIsChecked(); 
        }
        #endregion

        #region Handlers
        /// <summary>
        /// обработчик - обработка события изменения свойств конфига сервера
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы события</param>
        private void server_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetIsChecked();
            RaisePropertyChanged(() => IsThreeState);
        }

        /// <summary>
        /// обработчик - изменение коллекции отображаемых строк
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы события</param>
        private void FilterItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetIsChecked();
            RaisePropertyChanged(() => IsThreeState);
        }
        #endregion

        #region Revert
        private bool CanRevert()
        {
            // Enabled while at least one server has unsaved edits; CanApply uses the same rule.
            return Source.Any(s => s.IsEdited);
        }

        /// <summary>
        /// выполняет сброс изменений
        /// </summary>
        private void Revert()
        {
            // Each server is restored to its backed-up state and then backed up again, so the
            // restored values become the new baseline for later edits.
            foreach (var server in Source)
            {
                server.RestoreState();
                server.BackupState();
            }
        }

        #endregion

        #region Apply
        private bool CanApply()
        {
            return Source.Any(s => s.IsEdited);
        }

        private void Apply()
        {

        }
        #endregion

        #region Локальные вспомогательные методы

        /// <summary>
        /// указываем какой тип серверов показывать
        /// </summary>
        private void SetIsChecked()
        {
        }
        #endregion

        #region Команды
        private DelegateCommand _revertCommand;

        public DelegateCommand RevertCommand
        {
            get { return _revertCommand ?? (_revertCommand = new DelegateCommand(Revert, CanRevert)); }
        }

        private DelegateCommand _applyCommand;

        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(Apply, CanApply)); }
        }
        #endregion


        #region EventConsumer

        public void ConsumeEvent(MarshalObjects.Tasks.Events.EventDataBase eventData)
        {
            // Only NodeStateChanged events are handled, by ServerNodeStateExecute.
            eventData.Consume<NodeStateChanged>(ServerNodeStateExecute, false);
        }

        private void ServerNodeStateExecute(NodeStateChanged eventData)
        {
            // Servers are matched by ServerId. A server is loaded and added only when it is not
            // listed and the event marks it active; an event for a listed server, or for an
            // inactive one, leaves Source unchanged.
            var server = Source.FirstOrDefault(s => s.ServerId == eventData.ServerId);

            if (server == null && eventData.IsActive)
            {
                
                server = clConfigServer.GetByServerId(eventData.ServerId);
                // Watching the new server keeps the check state current when its properties
                // change.
                server.PropertyChanged +=server_PropertyChanged;
                Source.Add(server);
                
            }
        }

        #endregion

        public void Dispose()
        {
            if (_eventProducerClient != null)
            {
                _eventProducerClient.Dispose();
            }
        }
    }
}
