/*
 * Backs a tab where one device at a time is edited, chosen from a device tree shown without
 * checkboxes or a select-all panel. Picking a device node loads a fresh device editor from the
 * perimeter's copy of that device and remembers its login and password as a baseline. The save
 * command writes the device and its edited channels. When the credentials changed, it first
 * rewrites them inside every non-empty RTSP stream link. Per-control validation errors block
 * saving, and perimeter events refresh or drop the loaded device. ExpandNode and ExpandNodeAsync
 * select a node from outside, mapping channel data to its parent device and keeping the channel
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Utils.Extensions;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig
{
    /// <summary>
    /// ViewModel индивидуальной конфигурации устройств
    /// </summary>
    public class IndividualConfigDevicesVm : ViewModelBase, IIndividualConfigDevicesVm, ITabHeader, IValidationHandler, IEventConsumer, IDisposable
    {
        /// <summary>
        /// Подписка на событие
        /// </summary>
        private readonly EventSubscription _eventProducer;

        #region Public Fields

        /// <summary>
        /// Событие успешного разворачивания дерева UI
        /// </summary>
        public event EventHandler OnViewExpand;

        /// <summary>
        /// Заголовок вкладки "Устройства"
        /// </summary>
        public string Header
        {
            get { return Resources.AppMenuItemListVm_ConfigDevicesVm_Individual; }
        }
        /// <summary>
        /// VM конфигурации устройства
        /// </summary>
        private IConfigDeviceVm _configDeviceVm;
        /// <summary>
        /// VM конфигурации канала
        /// </summary>
        private IConfigChannelVm _configChannelVm;

        /// <summary>
        /// Выбранный канал
        /// </summary>
        public int SelectedChannel { get; set; }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public IndividualConfigDevicesVm()
        {
            DeviceTree = new ConfigDevicesPerimeterVm
            {
                VisibilitySelectAllPanel = System.Windows.Visibility.Collapsed,
                VisibilityCheckBoxes = System.Windows.Visibility.Collapsed
            };
            
            // -1 means no channel is chosen; the selection handler resets to this value unless a
            // channel-driven selection is pending.
            SelectedChannel = -1;
            DeviceTree.SelectedNodeChanged += DeviceTree_SelectedNodeChanged;
            // Registers this object as an event consumer so ConsumeEvent receives perimeter
            // events; Dispose ends both this subscription and the tree handler.
            _eventProducer = EventProducer.Instance.Subscribe(this);
        }

        /// <summary>
        /// Локальный флаг переключения каналов
        /// </summary>
        private bool _isChannelSwitch = false;

        /// <summary>
        /// Обработчик события изменения выбранного элемента в дереве
        /// </summary>
        /// <param name="e">Аргументы события</param>
        private void DeviceTree_SelectedNodeChanged(TreeViewEventArgs e)
        {
            // Clearing both editors and the saved credentials first means any new selection,
            // including a null or non-device node, leaves nothing loaded, so CanSaveInternal
            // returns false.
            ConfigDeviceVm = null;
            ConfigChannelVm = null;
            _oldLogin = null;
            _oldPassword = null;
            if (e.Node == null)
            {
                return;
            }
            // Only device nodes load an editor; any other node data leaves both panels empty.
            var nodeType = e.Node.NodeData as INodeDevice;
            if (nodeType != null)
            {
                // The device is looked up by Guid in the perimeter singleton and wrapped in a new
                // clDevice, so edits go to that wrapper rather than to the tree's node data.
                var device = SystemPerimeters.Instance.GetDevice(nodeType.Device.Guid);
                var dev = new clDevice(device);
                // These become the baseline SaveInternal compares against to decide whether stream
                // links must be rewritten.
                _oldLogin = device.Login;
                _oldPassword = device.Password;
                ConfigDeviceVm = new ConfigDeviceVm(dev);
                ConfigChannelVm = null;
                // When DoSelectNode selected this device on behalf of a channel, the channel
                // number it stored survives this one selection; the flag is then cleared so later
                // clicks reset to -1.
                if (!_isChannelSwitch)
                {
                    SelectedChannel = -1;
                }
                _isChannelSwitch = false;
            }
        }

        /// <summary>
        /// Дерево устройств
        /// </summary>
        public ITreeViewControlVm DeviceTree { get; private set; }
        /// <summary>
        /// VM конфигурации устройства
        /// </summary>
        public IConfigDeviceVm ConfigDeviceVm
        {
            get
            {
                return _configDeviceVm;
            }
            private set
            {
                _configDeviceVm = value;
                RaisePropertyChanged("ConfigDeviceVm");
            }
        }
        /// <summary>
        /// VM конфигурации канала
        /// </summary>
        public IConfigChannelVm ConfigChannelVm
        {
            get
            {
                return _configChannelVm;
            }
            private set
            {
                _configChannelVm = value;
                RaisePropertyChanged("ConfigChannelVm");
            }
        }
        /// <summary>
        /// Локальный флаг инициализации
        /// </summary>
        private bool _isInitialization;
        /// <summary>
        /// Локальная переменная для восстановления старого логина
        /// </summary>
        private string _oldLogin;
        /// <summary>
        /// Локальная переменная для восстановления старого пароля
        /// </summary>
        private string _oldPassword;
        /// <summary>
        /// Есть ли ошибка валидации
        /// </summary>
        public bool HasValidationError { get; set; }

        /// <summary>
        /// Команда для сохранения конфигурации
        /// </summary>
        public AsyncProgressCommand AsyncSaveCommand
        {
            get
            {
                // Created once on first access, with CanSaveInternal as its can-execute check.
                return _asyncSaveCommand ?? (_asyncSaveCommand = new AsyncProgressCommand(SaveInternal, CanSaveInternal));
            }
        }

        /// <summary>
        /// Локальная переменная для команды сохранения конфигурации
        /// </summary>
        private AsyncProgressCommand _asyncSaveCommand;

        /// <summary>
        /// Инициализация данными
        /// </summary>
        public void Initialization()
        {
            // Setting the flag makes ExpandNodeInternal skip its own refresh and deferred
            // reselection later.
            _isInitialization = true;
            DeviceTreeRefresh();
        }

        /// <summary>
        /// Развернуть ноду устройства/канала
        /// </summary>
        /// <param name="data">Искомые данные</param>
        public void ExpandNode(ItemData data)
        {
            ExpandNodeInternal(data);
        }

        /// <summary>
        /// Асинхронно развернуть ноду устройства/канала
        /// </summary>
        /// <param name="data">Искомые данные</param>
        public void ExpandNodeAsync(ItemData data)
        {
            // Runs on a background task; DoSelectNode hands the actual selection to the UI
            // dispatcher helper.
            System.Threading.Tasks.Task.Factory.StartNew(() => ExpandNodeInternal(data));
        }

        /// <summary>
        /// Обновление дерева
        /// </summary>
        public void DeviceTreeRefresh()
        {
            DeviceTree.RefreshSync();
        }

        /// <summary>
        /// Можно ли сохранять конфигурацию?
        /// </summary>
        /// <returns>Можно ли сохранять конфигурацию?</returns>
        private bool CanSaveInternal()
        {
            // A pending validation error blocks saving even when there are edits.
            if (HasValidationError)
                return false;
            // Example: device fields untouched but one channel edited gives true; nothing edited
            // or no device loaded gives false.
            return ConfigDeviceVm != null && (ConfigDeviceVm.IsEdited || ConfigDeviceVm.Channels.Any(ch => ch.IsEdited));
        }

        /// <summary>
        /// Сохранить конфигурацию устройства и его каналов
        /// </summary>
        private void SaveInternal()
        {
            var configDevice = ConfigDeviceVm;
            // Re-evaluated at execution time, so a stale can-execute state cannot save an unedited
            // or invalid device.
            if (CanSaveInternal())
            {   
                var device = configDevice.GetDevice;
                // The device is marked edited even when only its channels changed.
                device.SetEdited();

                /*  Изменился логин/пароль у устройства. Во всех потоках надо поправить логин/пароль
                 * (иначе камера отдаст 401 ошибку аутентификации и поток перанизуется из-за потери сигнала)
                 */
                var isChangedLoginOrPassword = _oldLogin != configDevice.Login ||
                                               _oldPassword != configDevice.Password;

                foreach (var ch in configDevice.Channels)
                {
                    if (isChangedLoginOrPassword)
                    {
                        // Streams without a link are skipped; each rewritten stream is marked
                        // edited so its new link is saved.
                        foreach (var s in ch.Streams.Where(s => !string.IsNullOrEmpty(s.RtspLink)))
                        {
                            s.RtspLink = ReplaceAutorizationRtspUri(s.RtspLink, device.Login, device.Password);
                            s.SetEdited();
                        }
                    }
                    // A channel is marked edited for its own changes or because its streams were
                    // rewritten, so the device save includes it.
                    if (isChangedLoginOrPassword || ch.IsEdited)
                    {
                        ch.GetChannel.SetEdited();
                    }
                }

                device.Save(true);
                if (isChangedLoginOrPassword)
                {
                    // Moving the baseline to the saved values keeps a second save without further
                    // changes from rewriting links again.
                    _oldLogin = configDevice.Login;
                    _oldPassword = configDevice.Password;
                }

                configDevice.TryInitializeDeviceIfUndefined(false);
            }
            // Asks for command states to be re-evaluated so the save button reflects the result.
            DispatcherHelper.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Заменяет логин и пароль в ссылке авторизации rtsp 
        /// </summary>
        /// <param name="rtsp">Ссылка RTSP</param>
        /// <param name="newLogin">Новый логин</param>
        /// <param name="newPassword">Новый пароль</param>
        private string ReplaceAutorizationRtspUri(string rtsp, string newLogin, string newPassword)
        {
            if (string.IsNullOrEmpty(rtsp))
            {
                // Empty or null input yields null.
                return null;
            }
            var regex = new Regex(@"^rtsp:\/\/([^:]*):(.*?)@\d+\.\d+\.\d+\.\d+:\d+/", RegexOptions.IgnoreCase);
            if (!regex.IsMatch(rtsp))
            {
                // Falls back to the query form ending
                // user=...&password=...&channel=N&stream=N.sdp?, case-insensitive, with group 1
                // the user and group 2 the password.
                regex = new Regex(@"user=(.*?)&password=(.*?)&channel=\d+&stream=\d+\.sdp\?$", RegexOptions.IgnoreCase);
            }
            // Groups are replaced in order, first with the new login and then with the new
            // password.
            return regex.ReplaceGroups(rtsp, new[] { newLogin, newPassword });
        }

        /// <summary>
        /// Развернуть ноду устройства/канала
        /// </summary>
        /// <param name="data">Искомые данные</param>
        private void ExpandNodeInternal(ItemData data)
        {
            // Nothing to select without a tree or target data.
            if (DeviceTree == null || data == null)
            {
                return;
            }
            // On the first expansion without Initialization, the tree is refreshed and a one-shot
            // handler is attached. That handler removes itself on the first OnRefreshEnd and
            // selects the node again, so selection also happens once the refresh has finished.
            if (!_isInitialization)
            {
                _isInitialization = true;
                DeviceTree.RefreshSync();
                EventHandler handler = null;
                handler = (sender, args) =>
                {
                    DeviceTree.OnRefreshEnd -= handler;
                    DoSelectNode(data);
                };
                DeviceTree.OnRefreshEnd += handler;
            }
            if (OnViewExpand != null)
            {
                // Raised on every call, before the selection is made.
                OnViewExpand(this, System.EventArgs.Empty);
            }
            // Selection is also attempted immediately, so on a first uninitialized call the node
            // is selected twice: here and after the refresh ends.
            DoSelectNode(data);
        }

        /// <summary>
        /// Выделить ноду
        /// </summary>
        /// <param name="data">Искомые данные</param>
        private void DoSelectNode(ItemData data)
        {
            // Device data of the base type is rebuilt as DeviceNodeData with the same server,
            // device and enabled flag.
            var deviceNode = data as DeviceNodeDataBase;
            if (deviceNode != null)
            {
                data = new DeviceNodeData(deviceNode.Server, deviceNode.Device, deviceNode.IsEnabled);
            }

            // Channel data that is not already ChannelNodeData selects its parent device instead.
            // Example: channel 3 of a camera selects the camera's node, sets SelectedChannel to 3
            // and sets the flag, so the selection handler keeps 3.
            var td = data as ChannelNodeDataBase;
            if (td != null && !(data is ChannelNodeData))
            {
                data = new DeviceNodeData(td.Server, td.Device, td.IsEnabled);
                SelectedChannel = td.Channel.Number;
                _isChannelSwitch = true;
            }
            // The selection goes through the dispatcher helper because ExpandNodeAsync reaches
            // here from a background task.
            DispatcherHelper.CheckBeginInvokeOnUI(() => DeviceTree.SetSelectedNode(data), false);
        }

        /// <summary>
        /// Обработчик события валидации
        /// </summary>
        /// <param name="hasError">Есть ли ошибка</param>
        /// <param name="uid">Id контрола</param>
        public void HandleValidationError(bool hasError, string uid)
        {
            // Errors are kept per control, so the flag clears only when no control reports one.
            if (hasError)
                _invalidControls.Add(uid);
            else
                _invalidControls.Remove(uid);
            // Example: controls A and B report errors and then A clears; the set still holds B, so
            // the flag stays true. Repeated reports from one uid count once.
            HasValidationError = _invalidControls.Count > 0;
        }

        /// <summary>
        /// Контролы с ошибкой валидации
        /// </summary>
        private readonly HashSet<string> _invalidControls = new HashSet<string>();

        public void ConsumeEvent(GARVOLIX.MarshalObjects.Tasks.Events.EventDataBase eventData)
        {
            // Only PerimeterChanged events are handled here.
            eventData.Consume<PerimeterChanged>(OnPerimeterChanged, false);
        }

        private void OnPerimeterChanged(PerimeterChanged perimeterChanged)
        {
            // Events for other devices, or arriving when no device is loaded, are ignored.
            if (this.ConfigDeviceVm != null && perimeterChanged.Device.Guid == this.ConfigDeviceVm.Guid)
            {
                switch (perimeterChanged.State)
                {
                    case PerimeterState.Update:
                        // The model takes the new device data without its channels, and the editor
                        // then re-reads its properties from the model; channel editors are left as
                        // they are.
                        this.ConfigDeviceVm.GetDevice.UpdateDeviceWithoutChannels(perimeterChanged.Device);
                        this.ConfigDeviceVm.UpdatePropertiesFromModel();
                        break;
                    case PerimeterState.Remove:
                        // Removal unloads the editor, so saving becomes unavailable.
                        this.ConfigDeviceVm = null;
                        break;
                }
            }
        }

        public void Dispose()
        {
            if (DeviceTree != null)
            {
                DeviceTree.SelectedNodeChanged -= DeviceTree_SelectedNodeChanged;
            }
            // Ends the event subscription made in the constructor.
            _eventProducer.Dispose();
        }
    }
}
