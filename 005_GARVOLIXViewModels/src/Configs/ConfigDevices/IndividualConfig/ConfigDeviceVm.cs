/*
 * Edits one device's connection settings for binding in the UI. The constructor loads the model's
 * properties, copies them into notifying fields, and builds one channel view model per model
 * channel; later calls to UpdatePropertiesFromModel refresh those in place. IsEdited compares the
 * fields with the model, GetDevice writes them into the wrapped model, and GetClonedDevice writes
 * them into a copy. IDataErrorInfo validation checks the IP and port together for uniqueness among
 * perimeter devices. For undefined-vendor devices, TryInitializeDeviceIfUndefined drives the
 * status text, the warning list and the forced-initialization command.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig {
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;

    using DevExpress.Xpf.Mvvm;

    using GARVOLIX.Client.Device;
    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.MarshalObjects.Tasks.Devices;
    using GARVOLIX.MarshalObjects.Validator;
    using GARVOLIX.MarshalObjects.Validator.Devices;
    using GARVOLIX.TaskClient.Perimeters;
    using GARVOLIX.Utils.Helpers;
    using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
    using GARVOLIX.ViewModels.Helpers;
    using GARVOLIX.ViewModels.ProgressCommands;

    #endregion

    public class ConfigDeviceVm : ViewModelBase, IConfigDeviceVm, IDataErrorInfo {
        private readonly clDevice _device;
        private string _name;
        private string _domainName;
        private string _ip;
        private int _port;
        private bool _useOnvifProtocol;
        private bool _useRtsp;
        private int _onvifPort;
        private int _httpPort;
        private int _rtspPort;
        private string _login;
        private string _password;
        private string _type;
        private string _serial;
        private string _model;
        private int _alarmInPortNum;
        private int _alarmOutPortNum;
        private string _webNavigateUri;
        private string _webTextLink;
        private DelegateCommand _navigateCommand;
        private DelegateCommand _setIpNameCommand;
        private string _deviceInitStatus;
        private bool _deviceInitState;
        private readonly DeviceValidator deviceValidator = new DeviceValidator();
        private bool _canForceInitialization;
        /// <summary>
        /// Set when a server initialization attempt ran but did not succeed; IsEdited combines it
        /// with the edit state to decide CanForceInitialization.
        /// </summary>
        private bool _needForceInitialization;
        private AsyncProgressCommand _asyncForceInitCommand;
        /// <summary>
        /// Last validation outcome for IP and port; each validator reads the other's flag to
        /// re-trigger that validation once the shared address becomes unique.
        /// </summary>
        private bool _hasErrorIp;
        private bool _hasErrorPort;

        public ConfigDeviceVm(clDevice device) {
            ExceptionHelper.ThrowIfArgumentIsNull(device, "device");
            // Properties are loaded before UpdatePropertiesFromModel reads any of them.
            device.LoadProperties();
            _device = device;
            UpdatePropertiesFromModel();
            UpdateNavigateUri(device.Ip, device.HttpPort);
            DeviceInitWarnings = new AsyncObservableCollection<string>();
        }

        /// <summary>
        /// Copies each value from the model through the setters, so each raises PropertyChanged; it
        /// can be called again to refresh the view after the model changes.
        /// </summary>
        public void UpdatePropertiesFromModel() {
            Name = _device.Name;
            DomainName = _device.DomainName;
            IP = _device.Ip;
            Port = _device.Port;
            HttpPort = _device.HttpPort;
            RtspPort = _device.RtspPort;
            Login = _device.Login;
            Password = _device.Password;
            Type = _device.DeviceType;
            Serial = _device.SerialNo;
            Model = _device.ModelName;
            AlarmInPortNum = _device.AlarmInPortNum;
            AlarmOutPortNum = _device.AlarmOutPortNum;
            UseRtsp = _device.RtspEnabled;

            // Channel view models are created once. On later calls they are matched to model
            // channels by Number and updated, so new model channels are not added and unmatched
            // view models keep their old values.
            if (Channels == null) {
                Channels = _device.Channels.Select(channel => new ConfigChannelVm(channel)).ToArray();
            } else {
                foreach(var configChannelVm in Channels) {
                    var channel = _device.Channels.FirstOrDefault(ch => ch.Number == configChannelVm.Number);
                    if(channel != null) {
                        configChannelVm.Update(channel);
                    }
                }
            }

            // A device whose vendor id equals the Undefined vendor needs server-side
            // initialization before use.
            DeviceNeedsInitialization = _device.Vendor.Id == MarshalVendor.Undefined.Id;

            // Without an ONVIF section, OnvifPort and UseOnvifProtocol keep their previous values,
            // zero and false on first load.
            if (_device.Onvif != null) {
                OnvifPort = GetPortFromUrl(_device.Onvif.UrlDeviceService);
                // ONVIF control follows the vendor id, not merely the presence of the ONVIF
                // section.
                UseOnvifProtocol = _device.Vendor.Id == MarshalVendor.Onvif.Id;
            }
        }

        public Guid Guid {
            get { return _device.Guid; }
        }

        public string Name {
            get { return _name; }
            set {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string DomainName {
            get { return _domainName; }
            set {
                _domainName = value;
                RaisePropertyChanged("DomainName");
            }
        }

        public string IP {
            get { return _ip; }
            set {
                _ip = value;
                UpdateNavigateUri(IP, HttpPort);
                RaisePropertyChanged("IP");
            }
        }

        public string MaskIP {
            get { return ResourceValidate.PatternIp; }
        }

        public int Port {
            get { return _port; }
            set {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        public int OnvifPort {
            get { return _onvifPort; }
            set {
                _onvifPort = value;
                RaisePropertyChanged(() => OnvifPort);
            }
        }

        public int HttpPort {
            get { return _httpPort; }
            set {
                _httpPort = value;
                UpdateNavigateUri(IP, HttpPort);
                RaisePropertyChanged("HttpPort");
            }
        }

        public int RtspPort {
            get { return _rtspPort; }
            set {
                _rtspPort = value;
                RaisePropertyChanged("RtspPort");
            }
        }

        public string MaskPort {
            get { return ResourceValidate.PatternPort; }
        }

        public string Login {
            get { return _login; }
            set {
                _login = value;
                RaisePropertyChanged("Login");
            }
        }

        public string Password {
            get { return _password; }
            set {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string Type {
            get { return _type; }
            private set {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        public string Serial {
            get { return _serial; }
            private set {
                _serial = value;
                RaisePropertyChanged("Serial");
            }
        }

        public string Model {
            get { return _model; }
            private set {
                _model = value;
                RaisePropertyChanged("Model");
            }
        }

        public int AlarmInPortNum {
            get { return _alarmInPortNum; }
            private set {
                _alarmInPortNum = value;
                RaisePropertyChanged("AlarmInPortNum");
            }
        }

        public int AlarmOutPortNum {
            get { return _alarmOutPortNum; }
            private set {
                _alarmOutPortNum = value;
                RaisePropertyChanged("AlarmOutPortNum");
            }
        }

        public string WebNavigateUri {
            get { return _webNavigateUri; }
            private set {
                _webNavigateUri = value;
                RaisePropertyChanged("WebNavigateUri");
            }
        }

        public string WebTextLink {
            get { return _webTextLink; }
            private set {
                _webTextLink = value;
                RaisePropertyChanged("WebTextLink");
            }
        }

        public IEnumerable<ConfigChannelVm> Channels { get; private set; }

        public bool DeviceNeedsInitialization { get; private set; }

        public bool CanForceInitialization {
            get { return _canForceInitialization; }
            private set {
                _canForceInitialization = value;
                RaisePropertyChanged("CanForceInitialization");
            }
        }

        public bool DeviceInitState {
            get { return _deviceInitState; }
            private set {
                _deviceInitState = value;
                RaisePropertyChanged("DeviceInitState");
            }
        }

        public string DeviceInitStatus {
            get { return _deviceInitStatus; }
            private set {
                _deviceInitStatus = value;
                RaisePropertyChanged("DeviceInitStatus");
            }
        }

        public AsyncObservableCollection<string> DeviceInitWarnings { get; private set; }

        /// <summary>
        /// The getter has a side effect: it recomputes CanForceInitialization each time it is read.
        /// </summary>
        public bool IsEdited {
            get {
                // A blank name reports not edited, which keeps a save from being offered with an
                // empty name.
                if(string.IsNullOrWhiteSpace(Name)) {
                    return false;
                }

                // Compares the edited ONVIF port with the port parsed from the model's
                // device-service URL; stays false when there is no ONVIF section.
                bool onvifPortEdited = false;
                if (_device.Onvif != null) {
                    int portFromUrl = GetPortFromUrl(_device.Onvif.UrlDeviceService);
                    onvifPortEdited = portFromUrl != OnvifPort;
                }


                // DomainName is not part of this comparison, so changing it alone does not mark
                // the device edited.
                bool mainDataEdited = !(string.Equals(_device.Name, Name) &&
                                        string.Equals(_device.Ip, IP) &&
                                        _device.HttpPort.Equals(HttpPort) &&
                                        _device.RtspPort.Equals(RtspPort) &&
                                        _device.Port.Equals(Port) &&
                                        string.Equals(_device.Login, Login) &&
                                        string.Equals(_device.Password, Password)) || onvifPortEdited;

                // Forced initialization is offered only after a failed attempt and only while the
                // connection data match the model.
                CanForceInitialization = _needForceInitialization && !mainDataEdited;
                // For an undefined device the result is true unless forcing is available: before
                // any failed attempt CanForceInitialization is false, so IsEdited returns true
                // even if nothing was typed.
                if(DeviceNeedsInitialization) {
                    return !CanForceInitialization;
                }

                return mainDataEdited;
            }
        }

        /// <summary>
        /// Writes the edited values into the wrapped model and returns that same instance, so the
        /// caller and this view model share one object.
        /// </summary>
        public clDevice GetDevice {
            get {
                _device.Name = Name;
                _device.Ip = IP;
                _device.Port = Port;
                _device.HttpPort = HttpPort;
                _device.RtspPort = RtspPort;
                _device.Login = Login;
                _device.Password = Password;
                if (_device.Onvif != null) {
                    // Rewrites the device-service URL with the edited ONVIF port.
                    _device.Onvif.UrlDeviceService = SetPortFromUrl(_device.Onvif.UrlDeviceService, OnvifPort);
                }
                return _device;
            }
        }

        public bool UseOnvifProtocol {
            get { return _useOnvifProtocol; }
            private set {
                _useOnvifProtocol = value;
                RaisePropertyChanged(() => UseOnvifProtocol);
            }
        }

        public bool UseRtsp {
            get { return _useRtsp; }
            private set {
                _useRtsp = value;
                RaisePropertyChanged(() => UseRtsp);
            }
        }

        public DelegateCommand NavigateCommand {
            // Commands are created on first read and then reused.
            get { return _navigateCommand ?? (_navigateCommand = new DelegateCommand(NavigateInternal)); }
        }

        public DelegateCommand SetIpNameCommand {
            get {
                return _setIpNameCommand ??
                       (_setIpNameCommand = new DelegateCommand(SetIpNameInternal, () => DomainName == null));
            }
        }

        public AsyncProgressCommand ForceInitDeviceCommand {
            get {
                return _asyncForceInitCommand ??
                       (_asyncForceInitCommand = new AsyncProgressCommand(ForceInitInternal, CanForceInitInternal));
            }
        }

        private bool CanForceInitInternal() {
            return CanForceInitialization;
        }

        private void ForceInitInternal() {
            TryInitializeDeviceIfUndefined(true);
        }

        /// <summary>
        /// Does nothing unless the vendor is undefined. The checks below run in order, and each
        /// failure returns at once, so warnings are listed only when the server reached an update
        /// attempt. ForceInitDeviceCommand calls this with forceInit true.
        /// </summary>
        public void TryInitializeDeviceIfUndefined(bool forceInit = false) {

            if(DeviceNeedsInitialization==false) {
                return;
            }

            // Clears the previous attempt's outcome so a failure below never shows stale text or
            // warnings.
            DeviceInitStatus = string.Empty;
            DeviceInitState = false;
            DeviceInitWarnings.Clear();

            // Runs synchronously on the device's server with the wrapped model's data and
            // channels, so edits not yet written by GetDevice are not sent.
            var result = DeviceTryDefineServerTask.RunSync(_device.Server.ServerId, _device.CreateMarshalWithChannel(), forceInit);

            if(result.CanUpdate == false) {
                DeviceInitState = false;
                DeviceInitStatus = Resources.ConfigDeviceVm_Undef_CantUpdate;
                return;
            }
            
            if(result.ConnectionSuccess == false) {
                DeviceInitState = false;
                DeviceInitStatus = Resources.ConfigDeviceVm_Undef_CantConnect;
                return;
            }

            if(result.DeviceExists) {
                DeviceInitState = false;
                DeviceInitStatus = Resources.ConfigDeviceVm_Undef_DublicateExits;
                return;
            }

            // On success forcing is switched off and the server is asked to reconnect the device.
            if (result.UpdateSuccess) {
                DeviceInitState = true;
                DeviceInitStatus = Resources.ConfigDeviceVm_Undef_UpdateSuccess;
                _needForceInitialization = false;
                CanForceInitialization = false;

                DeviceReconnectServerTask.RunSync(_device.CreateMarshal());
            } else {
                DeviceInitState = false;
                _needForceInitialization = true;
                CanForceInitialization = true;
            }

            // If the update failed, the warnings text fills the empty status; on success the
            // success text stays and warnings are only listed.
            if(result.CompatabilityWarnings.Any()) {
                if(result.UpdateSuccess==false) {
                    DeviceInitStatus = Resources.ConfigDeviceVm_Undef_HasWarnings;
                }
                
                DeviceInitWarnings.AddRange(result.CompatabilityWarnings);
            }
        }

        /// <summary>
        /// Same field copy as GetDevice, but into a clone, leaving the wrapped model untouched. The
        /// ONVIF section is replaced by a new object tied to the clone's Guid, so only its
        /// device-service URL carries over.
        /// </summary>
        public clDevice GetClonedDevice() {
            clDevice clonedDevice = _device.Clone();
            clonedDevice.Name = Name;
            clonedDevice.Ip = IP;
            clonedDevice.Port = Port;
            clonedDevice.HttpPort = HttpPort;
            clonedDevice.RtspPort = RtspPort;
            clonedDevice.Login = Login;
            clonedDevice.Password = Password;
            if (_device.Onvif != null) {
                clonedDevice.Onvif = new clOnvif {
                    DeviceGuid = clonedDevice.Guid,
                    UrlDeviceService = SetPortFromUrl(_device.Onvif.UrlDeviceService, OnvifPort)
                };
                
            }
            return clonedDevice;
        }

        private void NavigateInternal() {
            Process.Start(new ProcessStartInfo(WebNavigateUri));
        }

        private void SetIpNameInternal() {
            Name = string.Format("{0}:{1}", IP, Port);            
        }

        private void UpdateNavigateUri(string ip, int httpPort) {
            WebNavigateUri = "http://" + ip + ":" + httpPort;
            WebTextLink = "http://" + ip + ":" + httpPort;
        }

        /// <summary>
        /// Returns 0 for a blank URL; otherwise Uri parsing throws on a malformed or relative URL,
        /// and a URL without a port yields the scheme's default, such as 80 for http.
        /// </summary>
        private int GetPortFromUrl(string url) {
            if (string.IsNullOrWhiteSpace(url)) {
                return 0;
            }
                
            var uri = new Uri(url);
            return uri.Port;
        }

        /// <summary>
        /// Rebuilds the URL from scheme, host, the given port and the path, so query, fragment and
        /// user info are not carried over; a blank URL is returned unchanged.
        /// </summary>
        private string SetPortFromUrl(string url, int port) {

            if (string.IsNullOrWhiteSpace(url)) {
                return url;
            }

            var uri = new Uri(url);
            var uriBuilder = new UriBuilder(uri.Scheme, uri.Host, port, uri.LocalPath);

            return uriBuilder.ToString();
        }

        /// <summary>
        /// IDataErrorInfo lookup that bindings query per property; a null result means valid, and
        /// columns other than Name, IP and Port are never flagged.
        /// </summary>
        public string this[string columnName] {
            get {
                switch(columnName) {
                    case "Name":
                        return deviceValidator.ValidateName(Name);
                    case "IP":
                        return ValidateIp();
                    case "Port":
                        return ValidatePort();
                    default:
                        return null;
                }
            }
        }

        public string Error {
            get { return null; }
        }

        private string ValidateIp() {
            // Marked as failing first so every early return below leaves the flag set.
            _hasErrorIp = true;
            if (string.IsNullOrEmpty(IP) || string.IsNullOrWhiteSpace(IP)) {
                return Resources.FieldIsEmptyNotWhiteSpace;
            }

            if (ValidateHelper.IsMatchIp(IP)==false) {
                return Resources.InvalidIpAddress;
            }

            if (IsUniqueAddress() == false) {
                return Resources.DeviceAddressIsNotUnique;
            } else {
                _hasErrorIp = false;
                // The address is the IP and port pair, so a port error may have come from the old
                // IP; raising Port makes the binding validate it again.
                if (_hasErrorPort) {
                    RaisePropertyChanged("Port");
                }
                return null;
            }
        }
        private string ValidatePort() {
            _hasErrorPort = true;
            // The port is checked only for uniqueness with the current IP, not for format or
            // range.
            if (IsUniqueAddress() == false) {
                return Resources.DeviceAddressIsNotUnique;
            } else {
                _hasErrorPort = false;
                // Mirrors ValidateIp: an IP flagged earlier is validated again.
                if (_hasErrorIp) {
                    RaisePropertyChanged("IP");
                }
                return null;
            }
        }

        /// <summary>
        /// Looks for the first perimeter device with the same IP and port. A match whose name
        /// equals the wrapped model's name counts as this device; the model's name is used here,
        /// not the edited Name.
        /// </summary>
        private bool IsUniqueAddress() {
            var device = SystemPerimeters.Instance.GetDevices().
                FirstOrDefault(d => string.Equals(d.Ip, IP) && d.Port == Port);
            
            return device == null || device.Name == _device.Name;
        }
    }
}
