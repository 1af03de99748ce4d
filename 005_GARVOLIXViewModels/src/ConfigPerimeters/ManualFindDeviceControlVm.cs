/*
 * Collects the addresses, ports and login options the user types and checks them as
 * comma-separated lists. It then starts a manual device-add task on the configuration server for
 * the server selected in the list control. Initialization must run first: until it supplies the
 * server list and the automatic search control, the add command stays disabled. Two guids track
 * one run. The task guid is set when the add starts, the adding guid comes from the server's
 * started event, and a finished event carrying that same adding guid clears both. Events arrive
 * through the subscription made in the constructor and disposed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
    /// <summary>
    /// Search for devices at addresses and ports typed by hand: the configuration server tries each
    /// address with each port and adds what answers to the selected server. Results are reported
    /// through the automatic search control, which shows the adding report.
    /// </summary>
    public class ManualFindDeviceControlVm : ViewModelBase, IManualFindDeviceControlVm, IEventConsumer, IDisposable
    {
        /// <summary>
        /// Addresses and ports are each written as one list separated by commas.
        /// </summary>
        private static readonly char[] Separators = { ',' };

        /// <summary>
        /// Held so Dispose can release the subscription that feeds ConsumeEvent.
        /// </summary>
        private readonly EventSubscription _eventProducer;
        private IListServersControlVm _listServersControl;
        private IAutoFindDevicesControlVm _autoFindDevicesControlVm;

        private string _ipAdresses;
        private string _ports;
        private string _userName;
        private string _password;
        /// <summary>
        /// These defaults are the same values ClearData restores: IP addresses expected, SDK
        /// control protocol on, everything else off.
        /// </summary>
        private bool _useIpForFind = true;
        private bool _useSpecifiedLogin;
        private bool _useRtspConnection;
        private bool _useSdkControlProtocol = true;
        private FlowDocument _toolTipFlowDocument;

        /// <summary>
        /// Guid of the running manual add task. Empty means no add is tracked, and both event
        /// handlers then ignore every event.
        /// </summary>
        private Guid _taskAddGuid = Guid.Empty;
        /// <summary>
        /// Guid the server reports in its started event. The finished event must carry the same
        /// guid to end the run.
        /// </summary>
        private Guid _addingGuid = Guid.Empty;

        private DelegateCommand _manualAddDeviceCommand;
        private DelegateCommand<ValidationEventArgs> _ipAddressesValidateCommand;
        private DelegateCommand<ValidationEventArgs> _portsValidateCommand;

        public ManualFindDeviceControlVm()
        {
            // Subscribes at construction, before Initialization. This is harmless because the
            // handlers do nothing until ManualAddDeviceInternal has set _taskAddGuid.
            _eventProducer = EventProducer.Instance.Subscribe(this);
        }

        #region properties

        public string Header
        {
            get { return Resources.AppMenuItemListVm_AddDeviceVm_FindParams; }
        }

        public string IpAdresses
        {
            get { return _ipAdresses; }
            set
            {
                _ipAdresses = value;
                RaisePropertyChanged(() => IpAdresses);
            }
        }

        public string Ports
        {
            get { return _ports; }
            set
            {
                _ports = value;
                RaisePropertyChanged(() => Ports);
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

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
        /// True: the addresses are IP addresses; false: they are domain names.
        /// </summary>
        public bool UseIpForFind
        {
            get { return _useIpForFind; }
            set
            {
                _useIpForFind = value;
                RaisePropertyChanged(() => UseIpForFind);
            }
        }

        public bool UseSpecifiedLogin
        {
            get { return _useSpecifiedLogin; }
            set
            {
                _useSpecifiedLogin = value;
                RaisePropertyChanged(() => UseSpecifiedLogin);
            }
        }

        public bool UseRtspConnection
        {
            get { return _useRtspConnection; }
            set
            {
                _useRtspConnection = value;
                RaisePropertyChanged(() => UseRtspConnection);
            }
        }

        public bool UseSdkControlProtocol
        {
            get { return _useSdkControlProtocol; }
            set
            {
                _useSdkControlProtocol = value;
                RaisePropertyChanged(() => UseSdkControlProtocol);
            }
        }

        public FlowDocument ToolTipFlowDocument
        {
            get
            {
                // Built on first read and reused afterwards.
                return _toolTipFlowDocument ??
                       (_toolTipFlowDocument = new FlowDocument(new Paragraph(new Run(Resources.ManualFindDeviceControlVm_Information_ToolTipFlowDocument))));
            }
        }

        public IListServersControlVm ListServersManualFindDeviceControl
        {
            get { return _listServersControl; }
        }

        #endregion

        #region commands

        public DelegateCommand ManualAddDeviceCommand
        {
            // The command executes only while CanManualAddDevice holds, so the add method can
            // assume both controls are set.
            get { return _manualAddDeviceCommand ?? (_manualAddDeviceCommand = new DelegateCommand(ManualAddDeviceInternal, CanManualAddDevice)); }
        }

        public DelegateCommand<ValidationEventArgs> IpAddressesValidateCommand
        {
            get
            {
                // IsValidAddresses reads UseIpForFind each time it runs, so the same text can pass
                // or fail depending on the current mode.
                return _ipAddressesValidateCommand ??
                       (_ipAddressesValidateCommand = new DelegateCommand<ValidationEventArgs>(e => Validate(e, IsValidAddresses, Resources.InvalidIpAddress)));
            }
        }

        public DelegateCommand<ValidationEventArgs> PortsValidateCommand
        {
            get
            {
                return _portsValidateCommand ??
                       (_portsValidateCommand = new DelegateCommand<ValidationEventArgs>(e => Validate(e, IsValidPorts, Resources.SettingsServerBaseVm_PortRequired)));
            }
        }

        #endregion

        /// <summary>
        /// Until both controls are supplied here, CanManualAddDevice returns false. The change
        /// notification lets a bound view pick up the server list that has just been set.
        /// </summary>
        public void Initialization(IListServersControlVm listServersControl, IAutoFindDevicesControlVm autoFindDevicesControlVm)
        {
            _listServersControl = listServersControl;
            _autoFindDevicesControlVm = autoFindDevicesControlVm;
            RaisePropertyChanged(() => ListServersManualFindDeviceControl);
        }

        /// <summary>
        /// Resets the inputs to their initial defaults. The tracking guids are left alone, so an
        /// add already running is still followed to its finished event.
        /// </summary>
        public void ClearData()
        {
            IpAdresses = string.Empty;
            Ports = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            UseIpForFind = true;
            UseSpecifiedLogin = false;
            UseRtspConnection = false;
            UseSdkControlProtocol = true;
        }

        /// <summary>
        /// Aborts the running manual add, if any. The add stays tracked, so the server's finished
        /// event still ends the run in the automatic search control (which waits for it).
        /// </summary>
        public void StopAdding()
        {
            // Nothing is aborted when no task is tracked. The guid is kept, so the finished event
            // can still match.
            if (_taskAddGuid != Guid.Empty)
            {
                TaskDispatcher.Instance.AbortTask(_taskAddGuid);
            }
        }

        #region adding

        private bool CanManualAddDevice()
        {
            // Blocks a new start while the automatic control reports an add in progress. Text such
            // as " , " splits to no items, so it fails both the address and the port checks.
            return _listServersControl != null && _listServersControl.SelectedServer != null &&
                   _autoFindDevicesControlVm != null && !_autoFindDevicesControlVm.IsAddCommandStarted &&
                   IsValidAddresses(IpAdresses) && IsValidPorts(Ports);
        }

        /// <summary>
        /// The configuration server runs the search and adds the devices to the selected server; the
        /// automatic search control follows the adding and reports it.
        /// </summary>
        private void ManualAddDeviceInternal()
        {
            // Checked again because the selection can change between the CanExecute check and
            // execution.
            clConfigServer currentServer = _listServersControl.SelectedServer;
            if (currentServer == null)
            {
                return;
            }

            // Starts the automatic control's report with an empty device list; how many devices
            // are tried comes later, with the started event.
            _autoFindDevicesControlVm.BeginAddingDevices(new List<AddingDevice>());
            // The address and port strings are passed exactly as typed, without splitting. Null
            // credentials are sent as empty strings.
            var state = DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId,
                                                           IpAdresses, Ports,
                                                           UseSpecifiedLogin, UseRtspConnection,
                                                           UserName ?? string.Empty, Password ?? string.Empty,
                                                           currentServer.Guid, UseSdkControlProtocol);
            // Storing the task guid arms both event handlers for this run.
            _taskAddGuid = state.TaskGuid;
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Both handlers are offered every event, and each one filters for manual adds of the
            // tracked run.
            eventData.Consume<PerimeterDeviceAddStarted>(ConsumePerimeterDeviceAddStarted);
            eventData.Consume<PerimeterDeviceAddFinished>(ConsumePerimeterDeviceAddFinished);
        }

        /// <summary>
        /// The server tells how many devices the manual add tries; the automatic control waits for
        /// that many results.
        /// </summary>
        private void ConsumePerimeterDeviceAddStarted(PerimeterDeviceAddStarted eventData)
        {
            // Skips automatic adds, and any start that arrives while this control has no manual
            // task tracked.
            if (!eventData.IsManual || _taskAddGuid == Guid.Empty)
            {
                return;
            }

            // Kept so the matching finished event can be recognised later.
            _addingGuid = eventData.Guid;
            DispatcherHelper.CheckInvokeOnUI(() => _autoFindDevicesControlVm.StartAddDeviceLongWork(eventData.DevicesCount), false);
        }

        private void ConsumePerimeterDeviceAddFinished(PerimeterDeviceAddFinished eventData)
        {
            // Acts only on a manual finish whose guid equals the one from the started event, while
            // a task is still tracked.
            if (!eventData.IsManual || eventData.Guid != _addingGuid || _taskAddGuid == Guid.Empty)
            {
                return;
            }

            // Clearing both guids ends tracking, so later events are ignored and StopAdding has
            // nothing to abort.
            _taskAddGuid = Guid.Empty;
            _addingGuid = Guid.Empty;
            DispatcherHelper.CheckInvokeOnUI(() => _autoFindDevicesControlVm.StopAddDeviceLongWork(), false);
        }

        #endregion

        #region validation

        /// <summary>
        /// Used by both validate commands. It only marks failures and leaves e untouched when the
        /// value is valid. A non-string value becomes null through the cast and counts as an empty
        /// list, so it fails.
        /// </summary>
        private static void Validate(ValidationEventArgs e, Func<string, bool> isValid, string error)
        {
            if (e == null)
            {
                return;
            }

            if (!isValid(e.Value as string))
            {
                e.IsValid = false;
                e.ErrorContent = error;
            }
        }

        /// <summary>
        /// At least one address; with UseIpForFind every one must be an IP address.
        /// </summary>
        private bool IsValidAddresses(string addresses)
        {
            List<string> items = Split(addresses);
            return items.Count > 0 && (!UseIpForFind || items.All(ValidateHelper.IsMatchIp));
        }

        private static bool IsValidPorts(string ports)
        {
            List<string> items = Split(ports);
            // Every item must pass ValidateHelper.IsMatchPort. Example: "80,,554" yields two items
            // to check.
            return items.Count > 0 && items.All(ValidateHelper.IsMatchPort);
        }

        private static List<string> Split(string list)
        {
            // Null counts as an empty string. Empty entries and entries of only spaces are
            // dropped, so " 80 , ,554" gives "80" and "554".
            return (list ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                                         .Select(item => item.Trim())
                                         .Where(item => item.Length > 0)
                                         .ToList();
        }

        #endregion

        public void Dispose()
        {
            // Releases the subscription made in the constructor.
            _eventProducer.Dispose();
        }
    }
}
