/*
 * Drives the automatic device discovery tab: it runs a server-side search task, collects found
 * devices into DeviceSearchResult, and adds selected ones to the perimeter of the server chosen in
 * the server list. Search and add are started as tasks whose guids are kept so they can be
 * aborted, and their outcomes come back as events through ConsumeEvent. An add run counts the
 * devices it waits for and keeps report entries in a list. The run ends when every device has
 * reported, when a finished event for the run arrives, on cancel, or when a timer runs out, and
 * each ending calls RaiseOnAddingDevicesFinished. Removing devices works from the tree selection
 * and then updates the matching search rows. Initialization must supply the server list, tree,
 * manual-add and password controls before the features that use them run.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using TaskClientResources = GARVOLIX.TaskClient.TaskResources;

#endregion

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
    public class AutoFindDevicesControlVm : ViewModelBase, IAutoFindDevicesControlVm, ITabHeader, IEventConsumer, IDisposable
    {
        #region Constant and static fields

        /// <summary>
        /// Timeout for an add run: StartAddDeviceLongWork sets its interval and starts it, and its
        /// tick interrupts the run through InterruptSelectedAddDeviceCommand. It is stopped
        /// whenever the run ends in any other way.
        /// </summary>
        private readonly DispatcherTimer _addDeviceTimer = new DispatcherTimer();

        #endregion

        #region Fields

        /// <summary>
        /// Guid of the running search task, or Guid.Empty when none; StopSearch aborts it and the
        /// search-stop event clears it.
        /// </summary>
        private Guid _taskSearchGuid = Guid.Empty;
        /// <summary>
        /// Guid of the running add task; only StopAddDeviceLongWork clears it, and while it is
        /// Guid.Empty the add-finished event is ignored.
        /// </summary>
        private Guid _taskAddGuid = Guid.Empty;
        private readonly EventSubscription _eventProducer;
        /// <summary>
        /// Number of devices the current add run still waits for; AddingFinished lowers it and ends
        /// the run once it reaches zero.
        /// </summary>
        private int _addDeviceCount;
        private IListServersControlVm _listServersControl;
        private ITreeViewControlVm _treeViewControl;
        private IManualFindDeviceControlVm _manualFindDeviceControl;
        private IPasswordDevicesControlVm _passwordDevicesControlVm;
        /// <summary>
        /// Report entries for the current add run; null before any run and after the report has
        /// been raised, and AddingFinished ignores events while it is null.
        /// </summary>
        private List<AddingDevice> _addingDevices;
        /// <summary>
        /// Guid carried by the last non-manual add-started event, matched against the add-finished
        /// event.
        /// </summary>
        private Guid _addingGuid;
        private ObservableCollection<IDeviceInfoVm> _selectedAutoSearchItemsList = new ObservableCollection<IDeviceInfoVm>();
        private bool _isAddCommandStarted;
        private bool _isSearchStarted;
        private DelegateCommand _startSearchCommand;
        private DelegateCommand _stopSearchCommand;
        private DelegateCommand _addSelectedDeviceCommand;
        private DelegateCommand _cancelAddSelectedDevicesCommand;
        private ObservableCollection<IDeviceInfoVm> _deviceSearchResult = new ObservableCollection<IDeviceInfoVm>();
        private AsyncProgressCommand _removeDeviceCommand;
        private DelegateCommand _copyWayGetVideoAllDevices;
        private DelegateCommand _copyWayGetVideoWithFilters;
        private bool _isFirstSearch = true;
        private int _newDeviceCount;
        private List<IDeviceInfoVm> _allDevicesFromVisibleRow = new List<IDeviceInfoVm>();
        /// <summary>
        /// Protocol switches passed to the search task; StartSearch refuses to run when both are
        /// false.
        /// </summary>
        private bool useSdkProtocol;
        private bool useOnvifProtocol;
        private IDeviceInfoVm _selectedDeviceViewModel;

        #endregion

        /// <summary>
        /// Get list server control
        /// </summary>
        public IListServersControlVm ListServersAutoFindDevicesControl
        {
            get
            {
                // Resolved from the IoC container on every get; this is not the instance stored by
                // Initialization.
                return IoCServiceViewModels.Instance.Get<IListServersControlVm>();
            }
        }

        /// <summary>
        /// Get currently selected server
        /// </summary>
        private clConfigServer CurrentServer
        {
            get
            {
                // Null until Initialization has supplied the server list.
                return _listServersControl == null ? null : _listServersControl.SelectedServer;
            }
        }

        /// <summary>
        /// Handlers for the public events below are kept in private delegates behind explicit add
        /// and remove accessors; each raise site checks for null first.
        /// </summary>
        private EventHandler _onDeviceCountChanged;

        private EventHandler<AddingDeviceEventArgs> _onAddingDevicesFinished;

        private EventHandler _onClosingAddingDevicesWindow;

        private EventHandler<FailedRemovingDevicesDialogEventArgs> _onFailRemoveDevices;

        #region Init methods

        /// <summary>
        /// Construct instance of auto find devices control view model
        /// </summary>
        public AutoFindDevicesControlVm()
        {
            // Subscribes this instance so search and add events reach ConsumeEvent; Dispose ends
            // the subscription.
            _eventProducer = EventProducer.Instance.Subscribe(this);
            _addDeviceTimer.Tick += AddDeviceTimerOnTick;
            // Both protocols are on by default, so a first search needs no choice from the user.
            UseSdkProtocol = true;
            UseOnvifProtocol = true;
        }

        private void AddDeviceTimerOnTick(object sender, EventArgs eventArgs)
        {
            InterruptSelectedAddDeviceCommand();
        }

        /// <summary>
        /// Selected server change event handler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ListServersControl_OnSelectedServerChanged(object sender, EventArgs eventArgs)
        {
            // Changing the server aborts any running search and unlocks the server list.
            StopSearch();
        }

        #endregion

        #region Search methods

        /// <summary>
        /// Start searching cameras action
        /// </summary>
        private void StartSearch()
        {
            try
            {
                // With neither protocol chosen, the user is shown a message and no task is
                // started.
                if (!UseSdkProtocol && !UseOnvifProtocol)
                {
                    MessageBoxTask.RunTask(Resources.AutoFindDevicesControlVm_ChoiseProtocolControl);
                    return;
                }

                // The list is locked before the running check; if a search is already running it
                // stays locked, as IsSearchStarted already keeps it.
                IsEnableListServer(false);

                if (IsSearchStarted)
                {
                    return;
                }

                // Each new search starts from an empty result list and a zero counter.
                NewDeviceCount = 0;
                DeviceSearchResult.Clear();

                var state = DeviceFindClientTask.RunAsync(ClientParameters.ConfigurationServerId, UseSdkProtocol, UseOnvifProtocol);

                // Keeping the guid lets StopSearch abort the task; the results themselves arrive
                // later as PerimeterDeviceFound events.
                _taskSearchGuid = state.TaskGuid;
                IsFirstSearch = false;
                // Setting this also locks the server list and refreshes the in-perimeter count.
                IsSearchStarted = true;
            }
            catch
            {
                // On any failure the server list is unlocked before the exception is rethrown.
                IsEnableListServer(true);
                throw;
            }
        }

        /// <summary>
        /// Interrupt searching of cameras
        /// </summary>
        private void StopSearch()
        {
            try
            {
                // Only a known task is aborted; when the search ended by itself the stop event has
                // already cleared the guid.
                if (_taskSearchGuid != Guid.Empty)
                {
                    TaskDispatcher.Instance.AbortTask(_taskSearchGuid);
                    _taskSearchGuid = Guid.Empty;
                }

                IsSearchStarted = false;
            }
            finally
            {
                // Unlocking sits in finally so the server list comes back even if aborting throws.
                IsEnableListServer(true);
            }
        }

        #endregion

        #region Add devices methods

        /// <summary>
        /// Enable or disable server list control
        /// </summary>
        /// <param name="isEnable"></param>
        private void IsEnableListServer(bool isEnable)
        {
            if (_listServersControl != null)
            {
                _listServersControl.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Select device(s) for adding
        /// </summary>
        /// <returns>True if some of selected device can be added</returns>
        private bool AddSelectedDeviceCommandCanExecute()
        {
            // Only selected rows not yet in the current server's perimeter count. Example: three
            // rows selected, two already added, leaves one addable row, so the command is
            // available if no add run is active.
            var addedDevs = SelectedAutoSearchItems.Where(d => !d.IsAlreadyInPerimeter(CurrentServer));
            return !IsAddCommandStarted && SelectedAutoSearchItems != null &&
                                    SelectedAutoSearchItems.Count > 0 && addedDevs.Any();
        }

        /// <summary>
        /// Add selected devices 
        /// </summary>
        private void AddSelectedDevices()
        {
            try
            {
                
                // Locked at once; the catch below unlocks it if anything throws.
                IsEnableListServer(false);

                var discoveryServerMetadata = ServerHolder.Instance.Get(ClientParameters.ConfigurationServerId);
                var currentServer = CurrentServer;
                // A second add while one is running, or an add with no chosen server, is ignored.
                if (IsAddCommandStarted || (currentServer == null))
                {
                    return;
                }

                // Rows already in the perimeter are split off: they are not sent but reported as
                // already existing. Example: selecting A, B and C with B already added sends A and
                // C and reports B with Device_AlreadyExists.
                var selectedItems = SelectedAutoSearchItems.Where(d => !d.IsAlreadyInPerimeter(CurrentServer)).ToList();
                var addedDevs = new List<AddingDevice>();

                var duplicates = SelectedAutoSearchItems.Except(selectedItems).ToList();
                if (duplicates.Count > 0)
                {
                    var alreadyAddedMessage = TaskResources.Device_AlreadyExists;
                    addedDevs.AddRange(duplicates.Select(d => new AddingDevice(d.Ip, d.Port, false, alreadyAddedMessage, true)));
                }

                var devCount = selectedItems.Count;
                // If every selected row is already added, nothing is sent and no run starts.
                if (devCount <= 0)
                {
                    return;
                }

                var mDevices = new List<MarshalDevice>();

                // Each row becomes a transfer object carrying the row's RTSP choice, and each is
                // then bound to the current server.
                foreach (var d in selectedItems)
                {
                    var device = d.Device.CreateMarshal();
                    device.RtspEnabled = d.UseRtspConnection;
                    mDevices.Add(device);
                }
                foreach (var device in mDevices)
                {
                    device.Server = currentServer.CreateMarshal();
                    device.DeviceConfigServerGuid = currentServer.Guid;
                }

                // The add runs on the discovery server behind
                // ClientParameters.ConfigurationServerId; outcomes come back as PerimeterDeviceAdd
                // and PerimeterDeviceNotAdd events.
                var state = DeviceAddServerTask.RunAsync(discoveryServerMetadata.ServerId, mDevices);

                // Sets the expected count to the number of devices sent and starts the timeout; it
                // raises OnClosingAddingDevicesWindow first.
                StartAddDeviceLongWork(devCount);

                _taskAddGuid = state.TaskGuid;

                // Each sent device gets an entry marked as not added; AddingFinished removes
                // matching entries when the device reports and adds the real outcome, so a device
                // that never reports stays in the report as not added.
                var notAddedMessage = Resources.AutoFindDevicesControlVm_DevcieNotAdded;
                addedDevs.AddRange(mDevices.Select(d => new AddingDevice(d.Ip, d.Port, false, notAddedMessage, true)));
                // Replaces any earlier report list with these entries.
                BeginAddingDevices(addedDevs);
            }
            catch
            {
                IsEnableListServer(true);
                throw;
            }
        }

        public void BeginAddingDevices(IEnumerable<AddingDevice> addingDevices)
        {
            // A null input gives an empty list, so AddingFinished still records outcomes rather
            // than ignoring them.
            _addingDevices = addingDevices != null ? addingDevices.ToList() : new List<AddingDevice>();
        }

        private void UpdateNewDeviceCount()
        {
            // Counts every row in DeviceSearchResult, including rows already in a perimeter.
            // Example: five found with two already added gives 5.
            NewDeviceCount = DeviceSearchResult.Count();
        }

        /// <summary>
        /// Interrupt adding of selected devices
        /// </summary>
        private void InterruptSelectedAddDeviceCommand()
        {
            // The add task is aborted, along with any manual adding, and the server list is
            // unlocked even if aborting throws. The run is then ended here, which stops the timeout,
            // resets IsAddCommandStarted and raises the report.
            try
            {
                IsEnableListServer(false);
                // The guid is left set here; StopAddDeviceLongWork in the finally clears it.
                if (_taskAddGuid != Guid.Empty)
                {
                    TaskDispatcher.Instance.AbortTask(_taskAddGuid);
                }

                // Requires Initialization, which supplies the manual find control.
                _manualFindDeviceControl.StopAdding();
            }
            finally
            {
                StopAddDeviceLongWork();
                DispatcherHelper.InvalidateRequerySuggested();
                IsEnableListServer(true);
            }
        }

        private void CancelAddSelectedDevicesInternal()
        {
            // Cancel and timeout share the same interruption path.
            InterruptSelectedAddDeviceCommand();
        }

        #endregion

        /// <summary>
        /// Raise on device count changed event
        /// </summary>
        private void RaiseOnDeviceCountChanged()
        {
            if (_onDeviceCountChanged != null)
            {
                _onDeviceCountChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// DeviceInPerimeterSearchResult is computed on each get, so changes to the rows must be
        /// announced through this call.
        /// </summary>
        private void RaiseDeviceInPerimeterSearchResult()
        {
            RaisePropertyChanged("DeviceInPerimeterSearchResult");
        }

        #region Auto find device control commands

        /// <summary>
        /// Can execute remove device context menu method
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteRemoveDeviceCommand()
        {
            // Enabled when the tree has at least one selected node whose data is a device.
            return (_treeViewControl != null && _treeViewControl.SelectedNodeViewDatas.Any(dev => dev.NodeData is INodeDevice));
        }

        /// <summary>
        /// Remove device context menu method
        /// </summary>
        private void RemoveDeviceCommandAction()
        {
            // Defaults to Cancel, so nothing is removed unless the user confirms with OK.
            MessageBoxResult confirmResult = MessageBoxResult.Cancel;
            // The confirmation box is shown through DispatcherHelper.CheckInvokeOnUI, and its
            // answer is read after that call returns.
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                confirmResult = MessageBox.Show(Resources.AutoFindDevicesControlVm_RemoveSelectedDevicesConfirm,
                 TaskClientResources.MessageBoxTask_Caption, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            });

            if (confirmResult != MessageBoxResult.OK)
            {
                return;
            }
            
            var selectedNodeDataViews = _treeViewControl.SelectedNodeViewDatas.Where(dev => dev.NodeData is INodeDevice);
            var selectedDevices = selectedNodeDataViews.Select(dev => ((INodeDevice)dev.NodeData).Device).ToList();

            // When no selected node is a device nothing happens, not even the progress start.
            if (selectedDevices.Count <= 0)
            {
                return;
            }

            // Starts progress with a total equal to the number of selected devices.
            _removeDeviceCommand.ExecutingProgress(0, selectedDevices.Count);

            // Device nodes are looked up among the children of top-level server nodes; every such
            // child is cast to INodeDevice, so they must all carry device data.
            var collecton = _treeViewControl.GetTopNodes().Where(serverNode => serverNode.NodeData is INodeServer).ToList();
                var nodes = collecton.SelectMany(serv => serv.Nodes).ToList();
            var failedDevices = new List<string>();

            int successRemoveCount = 0;
            foreach (var device in selectedDevices)
            {
                // A selected device not found under any server node is skipped without being
                // reported as failed.
                var node = nodes.FirstOrDefault(devNode => ((INodeDevice)devNode.NodeData).Device.Equals(device));
                if (node == null)
                {
                    continue;
                }

                // The owning server comes from the parent node; it is needed later to drop that
                // server from the matching search row.
                var server = ((INodeServer) node.Parent.NodeData).Server;

                try
                {
                    // Devices are removed one at a time, so a failure on one only records its name
                    // and the loop goes on with the rest.
                    clPerimeter.Remove(new List<clDevice> {device});
                }
                catch (Exception)
                {
                    failedDevices.Add(device.Name);
                    continue;
                }
                finally
                {
                    // The finally runs for failures too, so the counter counts every attempted
                    // device; the value reported is the count before this attempt.
                    _removeDeviceCommand.ExecutingProgress(successRemoveCount, 0);
                    successRemoveCount++;
                }

                // The tree node is removed only when the perimeter removal succeeded.
                _treeViewControl.RemoveNode(node, false);

                // Search rows are matched by IP and port, not by device equality.
                var autoFindDevice = DeviceSearchResult.FirstOrDefault(dev => dev.Ip == device.Ip && dev.Port == device.Port);

                if (autoFindDevice != null)
                {
                    // The flag is recomputed from InPerimeter rather than set to false, and only
                    // this server is dropped from the row's server list and AddedServers.
                    autoFindDevice.AlreadyInPerimeter = device.AlreadyInPerimeter = device.InPerimeter();
                    autoFindDevice.RemoveServerFromList(server.DisplayName);
                    autoFindDevice.Device.AddedServers.Remove(server.ServerId);
                }
            }

            // After the loop all rows are rechecked, the counters are refreshed, and a dialog
            // event lists any names that failed.
            UpdateDeviceStatuses();
            RaiseOnDeviceCountChanged();
            RaiseDeviceInPerimeterSearchResult();
            if (failedDevices.Count > 0)
            {
                if (_onFailRemoveDevices != null)
                    _onFailRemoveDevices(this, new FailedRemovingDevicesDialogEventArgs(failedDevices));
            }

            // Makes WPF re-query command availability now that the tree and rows have changed.
            DispatcherHelper.InvalidateRequerySuggested();
        }

        #endregion

        #region Event consuming

        private void AddingFinished(MarshalDevice device, bool result, IEnumerable<string> errors = null)
        {
            // Events with no run, or after the report was raised, are ignored.
            if (_addingDevices == null) return;
            // Entries for the reporting device are found through AddingDevice equality against the
            // transfer object.
            var addingDevice = _addingDevices.Where(ad => ad.Equals(device)).ToList();
            if (addingDevice.Count > 0)
            {
                // A matched device lowers the count only when all its matching entries have
                // IsClient set; a device with no entry at all also lowers it.
                if (addingDevice.All(ad => ad.IsClient))
                {
                    _addDeviceCount--;
                }

                addingDevice.ForEach(ad => _addingDevices.Remove(ad));
            }
            else
            {
                _addDeviceCount--;
            }

            // The report shows the domain name when the device has one, otherwise its IP.
            var ip = string.IsNullOrEmpty(device.DomainName) ? device.Ip : device.DomainName;
            // Success adds one entry with all comments joined by line breaks; failure adds one
            // entry per error, and a failure with no error list adds nothing.
            if (result)
            {
                var errorMessages = errors != null ? string.Join("\n", errors) : null;
                _addingDevices.Add(new AddingDevice(ip, device.Port, true, errorMessages));
            }
            else if (errors != null)
            {
                _addingDevices.AddRange(errors.Select(error => new AddingDevice(ip, device.Port, false, error)));
            }

            // Example: with three devices sent the count starts at 3; after the third report it is
            // 0, so the run ends, the timeout stops and the report is raised.
            if (_addDeviceCount > 0) return;
            IsAddCommandStarted = false;
            _addDeviceTimer.Stop();
            DispatcherHelper.InvalidateRequerySuggested();
            RaiseOnAddingDevicesFinished();
        }

        public void RaiseOnAddingDevicesFinished()
        {
            // Raised only when there are entries and a subscriber; entries are ordered by Result,
            // so with a boolean result the failures come first.
            if (_addingDevices != null && (_addingDevices.Count > 0) && (_onAddingDevicesFinished != null))
            {
                _onAddingDevicesFinished
                        (this, new AddingDeviceEventArgs
                                (_addingDevices.OrderBy(device => device.Result)));
            }

            // Cleared in every case, which makes AddingFinished ignore late events until the next
            // BeginAddingDevices.
            _addingDevices = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or set selected auto search items
        /// </summary>
        public ObservableCollection<IDeviceInfoVm> SelectedAutoSearchItems
        {
            get { return _selectedAutoSearchItemsList; }
            set
            {
                _selectedAutoSearchItemsList = value;
                RaisePropertyChanged("SelectedAutoSearchItems");
            }
        }

        public bool IsAddCommandStarted
        {
            get
            {
                return _isAddCommandStarted;
            }
            set
            {
                // While an add run is active the server list is locked; it is unlocked when the
                // flag is reset.
                _isAddCommandStarted = value;
                IsEnableListServer(!value);
                RaisePropertyChanged("IsAddCommandStarted");
            }
        }

        public bool IsSearchStarted
        {
            get
            {
                return _isSearchStarted;
            }
            set
            {
                // Every start or stop of a search passes through here, which locks or unlocks the
                // server list and refreshes the in-perimeter count.
                _isSearchStarted = value;
                IsEnableListServer(!value);
                RaisePropertyChanged("IsSearchStarted");
                RaiseDeviceInPerimeterSearchResult();
            }
        }

        /// <summary>
        /// Get or set number of new devices
        /// </summary>
        public int NewDeviceCount
        {
            get { return _newDeviceCount; }
            set
            {
                _newDeviceCount = value;
                RaisePropertyChanged("NewDeviceCount");
            }
        }

        /// <summary>
        /// Get number of already added devices (added after checking, not number of all already added devices)
        /// </summary>
        public int DeviceInPerimeterSearchResult
        {
            get { return DeviceSearchResult.Count(x => x.AlreadyInPerimeter); }
        }

        public bool IsFirstSearch
        {
            get
            {
                return _isFirstSearch;
            }
            set
            {
                _isFirstSearch = value;
                RaisePropertyChanged("IsFirstSearch");
            }
        }

        /// <summary>
        /// Get or set true if control is enable to use sdk protocol 
        /// </summary>
        public bool UseSdkProtocol
        {
            get
            {
                return useSdkProtocol;
            }
            // Read by StartSearch when a search begins; setting it raises no change notification.
            set
            {
                useSdkProtocol = value;
            }
        }

        /// <summary>
        /// Get or set true if control is enable to use ONVIF protocol 
        /// </summary>
        public bool UseOnvifProtocol
        {
            get
            {
                return useOnvifProtocol;
            }
            set
            {
                useOnvifProtocol = value;
            }
        }

      

        /// <summary>
        /// Get or set device info collection
        /// </summary>
        public ObservableCollection<IDeviceInfoVm> DeviceSearchResult
        {
            get { return _deviceSearchResult; }
            set
            {
                _deviceSearchResult = value;
                RaisePropertyChanged("DeviceSearchResult");
            }
        }

        /// <summary>
        /// Get or set currently selected device view model
        /// </summary>
        public IDeviceInfoVm SelectedDeviceViewModel
        {
            get
            {
                return _selectedDeviceViewModel;
            }
            set
            {
                _selectedDeviceViewModel = value;
                RaisePropertyChanged("SelectedDeviceViewModel");
            }
        }

        #endregion

        #region Commands

        public DelegateCommand StartSearchCommand
        {
            // The boolean given to each of these two commands is the search state read once, when
            // the command is first created.
            get { return _startSearchCommand ?? (_startSearchCommand = new DelegateCommand(StartSearch, !IsSearchStarted)); }
        }

        public DelegateCommand StopSearchCommand
        {
            get { return _stopSearchCommand ?? (_stopSearchCommand = new DelegateCommand(StopSearch, IsSearchStarted)); }
        }

        public DelegateCommand AddSelectedDeviceCommand
        {
            get
            {
                // Availability comes from AddSelectedDeviceCommandCanExecute, checked again
                // whenever command states are re-queried.
                return _addSelectedDeviceCommand ?? (_addSelectedDeviceCommand = new DelegateCommand(
                                                                                     AddSelectedDevices,
                                                                                     AddSelectedDeviceCommandCanExecute, true));
            }
        }

        public DelegateCommand CancelAddSelectedDevicesCommand
        {
            get
            {
                // Cancel is always constructed as available and goes through the same interruption
                // as the timeout.
                return _cancelAddSelectedDevicesCommand ??
                       (_cancelAddSelectedDevicesCommand = new DelegateCommand(CancelAddSelectedDevicesInternal, true));
            }
        }

        /// <summary>
        /// Get auto find control remove device command
        /// </summary>
        public AsyncProgressCommand RemoveDeviceCommand
        {
            // Created on first use; the action reports progress through this same instance.
            get { return _removeDeviceCommand ?? (_removeDeviceCommand = new AsyncProgressCommand(RemoveDeviceCommandAction, CanExecuteRemoveDeviceCommand)); }
        }

        public DelegateCommand CopyWayGetVideoAllDevices
        {
            get
            {
                // Copies the RTSP choice of SelectedDeviceViewModel to all rows; the filtered
                // variant below covers only the saved visible rows.
                return _copyWayGetVideoAllDevices ?? (_copyWayGetVideoAllDevices =
                    new DelegateCommand(BeginCopyWayGetVideoAllDevices, true));
            }
        }

        public DelegateCommand CopyWayGetVideoWithFilters
        {
            get
            {
                return _copyWayGetVideoWithFilters ?? (_copyWayGetVideoWithFilters =
                    new DelegateCommand(BeginCopyWayGetVideoWithFilters, true));
            }
        }

        #endregion

        public void Initialization(IListServersControlVm listServersControl, ITreeViewControlVm treeViewControl, 
            IManualFindDeviceControlVm manualFindDeviceControl, IPasswordDevicesControlVm passwordDevicesControlVm)
        {
            // Must run before the features that use these controls; the manual find and password
            // controls are used later without null checks.
            _listServersControl = listServersControl;
            _treeViewControl = treeViewControl;
            _manualFindDeviceControl = manualFindDeviceControl;
            _passwordDevicesControlVm = passwordDevicesControlVm;

            // Removing before adding keeps a single handler attached even when Initialization is
            // called more than once.
            _listServersControl.OnSelectedServerChanged -= ListServersControl_OnSelectedServerChanged;
            _listServersControl.OnSelectedServerChanged += ListServersControl_OnSelectedServerChanged;
        }

        /// <summary>
        /// Fill manual add device control columns from main grid 
        /// </summary>
        public void FillManualAddParameters()
        {
            // With nothing selected the manual fields are left as they are.
            if (SelectedAutoSearchItems.Count == 0) return;
            
            // Values are joined with commas after removing repeats. Example: rows A:80, A:8080 and
            // B:80 give IPs "A,B" and ports "80,8080".
            var ipAdresses = string.Join(",", SelectedAutoSearchItems.Select(d => d.Ip).Distinct());
            var ports = string.Join(",", SelectedAutoSearchItems.Select(d => d.Port).Distinct());

            if (ipAdresses != string.Empty)
            {
                _manualFindDeviceControl.IpAdresses = ipAdresses;
            }

            if (ports != string.Empty)
            {
                _manualFindDeviceControl.Ports = ports;
            }

            // The first entry of the default password list supplies the login and password; with
            // an empty list the credentials stay unchanged.
            var lastPassword = _passwordDevicesControlVm.DefaultPasswordCollection.FirstOrDefault();
            if (lastPassword != null)
            {
                _manualFindDeviceControl.UserName = lastPassword.Login;
                _manualFindDeviceControl.Password = lastPassword.Password;
            }

            _manualFindDeviceControl.UseIpForFind = true;
        }

        public void UpdateDeviceStatuses()
        {
            // The current server is used only when a row leaves the perimeter, to drop its name
            // from that row's server list.
            var server = CurrentServer;
            
            foreach (var deviceInfo in DeviceSearchResult.ToList())
            {
                var inPerimeter = deviceInfo.AlreadyInPerimeter;
                // Example: a row flagged as in perimeter whose InPerimeter check now returns false
                // gets the flag cleared and the server name removed; a row that becomes in
                // perimeter keeps its list.
                deviceInfo.AlreadyInPerimeter = deviceInfo.Device.InPerimeter();
                if (inPerimeter && !deviceInfo.AlreadyInPerimeter)
                {
                    deviceInfo.RemoveServerFromList(server.DisplayName);
                }
            }

            // NewDeviceCount is refreshed after all rows are rechecked.
            UpdateNewDeviceCount();
        }

        #region Public events

        /// <summary>
        /// Device count has been changed
        /// </summary>
        public event EventHandler OnDeviceCountChanged
        {
            add { _onDeviceCountChanged += value; }
            remove { _onDeviceCountChanged -= value; }
        }

        public event EventHandler<AddingDeviceEventArgs> OnAddingDevicesFinished
        {
            add { _onAddingDevicesFinished += value; }
            remove { _onAddingDevicesFinished -= value; }
        }
        public event EventHandler OnClosingAddingDevicesWindow
        {
            add { _onClosingAddingDevicesWindow += value; }
            remove { _onClosingAddingDevicesWindow -= value; }
        }

        public event EventHandler<FailedRemovingDevicesDialogEventArgs> OnFailRemoveDevices
        {
            add { _onFailRemoveDevices += value; }
            remove { _onFailRemoveDevices -= value; }
        }

        #endregion

        #region ITabHeader

        public string Header
        {
            get
            {
                return Resources.AppMenuItemListVm_AddDeviceVm_Auto;
            }
        }

        #endregion

        public void StartAddDeviceLongWork(int count, TimeSpan? interval = null)
        {
            // OnClosingAddingDevicesWindow is raised before the expected count is stored.
            if (_onClosingAddingDevicesWindow != null)
            {
                _onClosingAddingDevicesWindow(this, EventArgs.Empty);
            }
            _addDeviceCount = count;
            // A positive count starts the run: IsAddCommandStarted is set and the timeout runs;
            // zero or less only stops the timer and leaves IsAddCommandStarted as it was.
            if (count > 0)
            {
                IsAddCommandStarted = true;
                if (interval != null)
                {
                    _addDeviceTimer.Interval = interval.Value;
                }
                else
                {
                    // Without an explicit interval the timeout grows with batch size using integer
                    // division. Example: 60 devices give 3 + 60/25 = 5, so 5 ×
                    // AddProcessIntervalSec seconds; 24 devices give 3.
                    int otherStepsInMultiplication = 3;
                    var multiplication = otherStepsInMultiplication + count/25;
                    _addDeviceTimer.Interval = TimeSpan.FromSeconds(multiplication*ClientParameters.AddProcessIntervalSec);
                }
                // Stopping first makes Start begin a fresh countdown with the new interval.
                if (_addDeviceTimer.IsEnabled)
                {
                    _addDeviceTimer.Stop();
                }
                _addDeviceTimer.Start();
            }
            else
            {
                _addDeviceTimer.Stop();
            }
        }

        public void StopAddDeviceLongWork()
        {
            // Full reset of an add run: count, timeout, flag and task guid; then the report is
            // raised and the entry list cleared.
            _addDeviceCount = 0;
            _addDeviceTimer.Stop();
            IsAddCommandStarted = false;
            _taskAddGuid = Guid.Empty;
            RaiseOnAddingDevicesFinished();
        }

        public void SaveVisibleRow(List<IDeviceInfoVm> findVisibleRow)
        {
            // Keeps the list reference as given; BeginCopyWayGetVideoWithFilters reads it later.
            _allDevicesFromVisibleRow = findVisibleRow;
        }

        private void BeginCopyWayGetVideoAllDevices()
        {
            // Nothing happens without a selected row, which is the source of the RTSP choice.
            if (SelectedDeviceViewModel == null) return;
            
            foreach (var vm in DeviceSearchResult)
            {
                // Rows with IsOnvifProtocolControl are skipped, so their RTSP setting is left as
                // is.
                if (vm.IsOnvifProtocolControl) continue;

                vm.UseRtspConnection = SelectedDeviceViewModel.UseRtspConnection;
            }
        }

        private void BeginCopyWayGetVideoWithFilters()
        {
            // Same copy, limited to the rows last given to SaveVisibleRow.
            if (_allDevicesFromVisibleRow == null || SelectedDeviceViewModel == null) return;
            
            foreach (var vm in _allDevicesFromVisibleRow)
            {
                if (vm.IsOnvifProtocolControl) continue;

                vm.UseRtspConnection = SelectedDeviceViewModel.UseRtspConnection;
            }
        }

        #region Consumed events

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Each line names one event type and the handler it is routed to; add-finished events
            // go to ConsumePerimeterDeviceFindFinished.
            eventData.Consume<PerimeterDeviceFound>(ConsumePerimeterDeviceFound);
            eventData.Consume<PerimeterDeviceFoundStop>(ConsumePerimeterDeviceFoundStop);
            eventData.Consume<PerimeterDeviceAdd>(ConsumePerimeterDeviceAdd);
            eventData.Consume<PerimeterDeviceNotAdd>(ConsumePerimeterDeviceNotAdd);
            eventData.Consume<PerimeterDeviceAddStarted>(ConsumePerimeterDeviceAddStarted);
            eventData.Consume<PerimeterDeviceAddFinished>(ConsumePerimeterDeviceFindFinished);
        }

        #endregion

        #region Consuming devices

        /// <summary>
        /// Consume device finded event
        /// </summary>
        /// <param name="eventData"></param>
        private void ConsumePerimeterDeviceFound(PerimeterDeviceFound eventData)
        {
            // Found events that arrive when no search runs, for example after StopSearch, are
            // dropped.
            if (!IsSearchStarted)
            {
                return;
            }

            var device = new clDevice(eventData.Device);

            // Rows are matched by device equality, so a device reported twice during a search is
            // listed once.
            if (!DeviceSearchResult.ToList().Any(dev => dev.Device.Equals(device)))
            {
                device.InPerimeter();
                DeviceSearchResult.Add(new DeviceInfoVm(device));
                UpdateNewDeviceCount();
            }
        }

        /// <summary>
        /// Consume device finded stop event
        /// </summary>
        /// <param name="eventData"></param>
        private void ConsumePerimeterDeviceFoundStop(PerimeterDeviceFoundStop eventData)
        {
            // The search ended by itself; clearing the guid keeps StopSearch from aborting a
            // finished task, and the setter unlocks the server list.
            IsSearchStarted = false;
            _taskSearchGuid = Guid.Empty;
        }

        /// <summary>
        /// Consume device added in perimeter event
        /// </summary>
        /// <param name="eventData"></param>
        private void ConsumePerimeterDeviceAdd(PerimeterDeviceAdd eventData)
        {
            var server = new clConfigServer(eventData.Server);
            // Events for another server, or dated before this application started, are ignored.
            if (!server.Equals(CurrentServer) || eventData.Date < ClientParameters.StartDateApplication)
            {
                return;
            }

            // Needs the tree control from Initialization and a device in the event.
            if (_treeViewControl == null || eventData.Device == null)
            {
                return;
            }

            // The event's comment becomes the only message of the report entry, and the report is
            // updated before the search rows.
            AddingFinished(eventData.Device, true, new[]{ eventData.Comment}	);

            var currentServer = CurrentServer;

            var eventDevice = new clDevice(eventData.Device);

            // A row with the same IP and port is looked up; the check below groups as (row exists
            // and already shows the current server) or (device not in perimeter), and either case
            // leaves the rows untouched.
            var dev = DeviceSearchResult.FirstOrDefault(d => d.Ip == eventDevice.Ip && d.Port == eventDevice.Port);
            
            // If there is no such device in list, devise will be added
            if (dev != null && dev.IsAlreadyInPerimeter(currentServer) || !eventDevice.InPerimeter())
            {
                return;
            }

            // An existing row takes the device's flag, name, server list and RTSP choice;
            // otherwise a new row is appended.
            if (dev != null)
            {
                dev.AlreadyInPerimeter = eventDevice.AlreadyInPerimeter;
                dev.Name = eventDevice.Name;
                dev.Device.AddedServers = eventDevice.AddedServers;
                dev.UseRtspConnection = eventDevice.RtspEnabled;
                dev.SetServerList();
            }
            else
            {
                DeviceSearchResult.Add(new DeviceInfoVm(eventDevice));
            }

            RaiseOnDeviceCountChanged();
            RaiseDeviceInPerimeterSearchResult();
        }

        /// <summary>
        /// Consume device not added in perimeter event
        /// </summary>
        /// <param name="eventData"></param>
        private void ConsumePerimeterDeviceNotAdd(PerimeterDeviceNotAdd eventData)
        {
            // Failure events carry their own error list, which becomes one report entry per error.
            AddingFinished(eventData.Device, false, eventData.Errors);
        }

        private void ConsumePerimeterDeviceAddStarted(PerimeterDeviceAddStarted eventData)
        {
            // Manual add runs are ignored here, so their start does not replace the guid.
            if(eventData.IsManual) return;

            _addingGuid = eventData.Guid;
        }

        private void ConsumePerimeterDeviceFindFinished(PerimeterDeviceAddFinished eventData)
        {
            // The run is ended only for the matching non-manual guid and only while an add task
            // from this control is active.
            if (eventData.Guid != _addingGuid || _taskAddGuid == Guid.Empty || eventData.IsManual)
            {
                return;
            }

            StopAddDeviceLongWork();
            // Clearing the guid too makes a repeated finished event do nothing.
            _addingGuid = Guid.Empty;
        }

        public void Dispose()
        {
            // Ends the event subscription made in the constructor, so no further events reach
            // ConsumeEvent.
            _eventProducer.Dispose();

        }
        #endregion
    }
}
