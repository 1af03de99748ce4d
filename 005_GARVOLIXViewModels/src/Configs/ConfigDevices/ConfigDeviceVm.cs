/*
 * Wraps a device for editing. The constructor copies every device value into the bindable
 * properties and builds the web link from the IP and HTTP port. NavigateInternal opens that link,
 * and SetIpNameInternal fills the name from the address.
 */
using System;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices
{
    
    public partial class ConfigDeviceVm : ViewModelBase, IConfigDeviceVm, IDataErrorInfo
    {
        /// <summary>
        /// This holds the values loaded at construction; IsEdited compares against it and GetDevice
        /// overwrites it.
        /// </summary>
        private readonly clDevice _device;
        private string _name;
        private string _ip;
        private int _port;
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

        #region Data Validation

        private bool _hasErrorName;
        private bool _hasErrorLogin;
        private bool _hasErrorIp;
        private bool _hasErrorPort;

        #endregion

        public ConfigDeviceVm(clDevice device)
        {
            // A null device is rejected at once, because every later member reads _device.
            ExceptionHelper.ThrowIfArgumentIsNull(device, "device");
            _device = device;

            Name = device.Name;
            IP = device.Ip;
            Port = device.Port;
            HttpPort = device.HttpPort;
            RtspPort = device.RtspPort;
            Login = device.Login;
            Password = device.Password;
            Type = device.DeviceType;
            Serial = device.SerialNo;
            Model = device.ModelName;
            AlarmInPortNum = device.AlarmInPortNum;
            AlarmOutPortNum = device.AlarmOutPortNum;
            // The IP setter runs while HttpPort is still 0, so this final call rebuilds the link
            // from the device's own values.
            UpdateNavigateUri(device.Ip, device.HttpPort);
        }

        private void UpdateNavigateUri(string ip, int httpPort)
        {
            WebNavigateUri = "http://" + ip + ":" + httpPort;
            WebTextLink = "http://" + ip + ":" + httpPort;            
        }

        private void NavigateInternal()
        {
            // Process.Start with a URL string hands it to the shell, which opens it with the
            // default handler.
            var processInfo = new System.Diagnostics.ProcessStartInfo(WebNavigateUri);
            System.Diagnostics.Process.Start(processInfo);
        }

        private void SetIpNameInternal()
        {
            // The device port is used, not HttpPort. For example, port 8000 gives the name
            // "<ip>:8000".
            Name = string.Format("{0}:{1}", IP, Port);
        }
    }
}
