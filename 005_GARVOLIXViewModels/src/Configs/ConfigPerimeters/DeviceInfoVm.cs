/*
 * Presents one device in the perimeter configuration. The constructor copies identity and
 * connection fields from the model, decides from the vendor whether control is through ONVIF or
 * the SDK, and builds the server list text. ONVIF devices get CanChangeRtspConnection turned off,
 * and the two commands set UseRtspConnection to true or false. ServerList is a display string
 * joined with a comma and space, rebuilt from the model by SetServerList or trimmed by name
 * through RemoveServerFromList.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters {
    using System;
    using System.Text;

    using DevExpress.Xpf.Mvvm;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.Client.Configs;
    using GARVOLIX.Client.Device;
    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;

    public class DeviceInfoVm : ViewModelBase, IDeviceInfoVm {
        /// <summary>
        /// Used both to join and to split ServerList, so RemoveServerFromList finds names only
        /// while both sides use this value.
        /// </summary>
        private const string ServerListSeparator = ", ";
        private bool _alreadyInPerimeter;
        private string _name;
        private string _serverList;
        private bool _useRtspConnection;
        private bool _useRtspConnection2;
        private bool _canChangeRtspConnection;
        private string _protocolControl;
        private DelegateCommand _rtspConnectionCommand;
        private DelegateCommand _sdkConnectionCommand;

        public Guid GUID { get; set; }
        public clDevice Device { get; set; }

        public bool AlreadyInPerimeter {
            get { return _alreadyInPerimeter; }
            set {
                _alreadyInPerimeter = value;
                RaisePropertyChanged("AlreadyInPerimeter");
            }
        }

        /// <summary>
        /// Plain copies taken at construction that raise no change notification when set.
        /// </summary>
        public string Ip { get; set; }
        public string DeviceType { get; set; }
        public int Port { get; set; }
        public string SerialNo { get; set; }

        public string Name {
            get { return _name; }
            set {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public bool UseRtspConnection {
            get { return _useRtspConnection; }
            set {
                _useRtspConnection = value;
                RaisePropertyChanged("UseRtspConnection");
            }
        }

        public DelegateCommand RtspConnectionCommand {
            get {
                return _rtspConnectionCommand ??
                       (_rtspConnectionCommand = new DelegateCommand(RtspConnection));
            }
        }

        private void RtspConnection() {
            // Set through the property so the change is announced to bindings.
            UseRtspConnection = true;
        }

        public DelegateCommand SDKConnectionCommand {
            get {
                return _sdkConnectionCommand ??
                       (_sdkConnectionCommand = new DelegateCommand(SDKConnection));
            }
        }

        private void SDKConnection() {
            UseRtspConnection = false;
        }

        public bool UseRtspConnection2 {
            get { return _useRtspConnection2; }
            set {
                _useRtspConnection2 = value;
                RaisePropertyChanged("UseRtspConnection2");
            }
        }

        public string ServerList {
            get { return _serverList; }
            set {
                _serverList = value;
                RaisePropertyChanged("ServerList");
            }
        }

        public bool CanChangeRtspConnection {
            get { return _canChangeRtspConnection; }
            set {
                _canChangeRtspConnection = value;
                RaisePropertyChanged("CanChangeRtspConnection");
            }
        }

        public bool IsOnvifProtocolControl { get; private set; }

        public string ProtocolControl {
            get { return _protocolControl; }
            set {
                _protocolControl = value;
                RaisePropertyChanged("ProtocolControl");
            }
        }

        public DeviceInfoVm(clDevice device) {
            Device = device;
            GUID = device.Guid;
            AlreadyInPerimeter = device.AlreadyInPerimeter;
            Ip = device.Ip;
            DeviceType = device.DeviceType;
            Port = device.Port;
            SerialNo = device.SerialNo;
            Name = device.Name;
            UseRtspConnection = device.RtspEnabled;

            // ONVIF control follows the vendor id; every other vendor, including undefined, is
            // shown as SDK control.
            IsOnvifProtocolControl = device.Vendor.Id == MarshalVendor.Onvif.Id;
            CanChangeRtspConnection = !IsOnvifProtocolControl;
            ProtocolControl = IsOnvifProtocolControl ? Resources.ProtocolControl_Onvif : Resources.ProtocolControl_Sdk;

            SetServerList();
        }

        /// <summary>
        /// A null server returns false; otherwise membership is checked by server id in the
        /// device's AddedServers, not through the AlreadyInPerimeter flag.
        /// </summary>
        public bool IsAlreadyInPerimeter(clConfigServer server) {
            return (server != null && Device.AddedServers.Contains(server.ServerId));
        }

        /// <summary>
        /// For servers named A, B and C the result is "A, B, C"; a device with no servers gives an
        /// empty string.
        /// </summary>
        private string GetServerList(clDevice device) {
            var sb = new StringBuilder();
            List<clConfigServer> servers = device.GetServers();
            foreach(clConfigServer server in servers) {
                if(sb.Length > 0) {
                    sb.Append(ServerListSeparator);
                }
                sb.Append(server.DisplayName);
            }
            return sb.ToString();
        }

        public void SetServerList() {
            ServerList = GetServerList(Device);
        }

        public void RemoveServerFromList(string server) {
            // For "A, B, C", removing "B" leaves "A, C". Only the first exact match is removed,
            // and a name not in the list leaves the text as it was.
            List<string> servers = ServerList.Split(new[] { ServerListSeparator }, StringSplitOptions.None).ToList();
            servers.Remove(server);
            ServerList = string.Join(ServerListSeparator, servers);
        }
    }
}
