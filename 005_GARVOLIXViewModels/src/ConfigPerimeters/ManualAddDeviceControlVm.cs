/*
 * Lets the user describe a device by hand and adds it to the server selected in a server list. The
 * description covers name, address, ports, credentials, alarm port counts and channel rows with
 * RTSP links. Initialization must run first: it stores the server list that CurrentServer reads
 * and seeds one channel row. The ChannelsNumber setter keeps NewChannels as long as the count,
 * which AddDeviceInternal relies on when it reads rows by index. ManualAddDeviceCommand runs
 * AddDeviceInternal and is enabled only while DeviceName has non-whitespace text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Validator.Devices;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
    public class ManualAddDeviceControlVm : ViewModelBase, IManualAddDeviceControlVm, ITabHeader, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Set by Initialization; CurrentServer dereferences it, so adding a device before
        /// Initialization throws a NullReferenceException.
        /// </summary>
        private IListServersControlVm _listServersControl;
        private string _deviceName;
        private bool _useRtsp;
        private int _channelsNumber;
        private int _alarmInputsNumber;
        private int _alarmOutputsNumber;
        private DelegateCommand _manualAddDeviceCommand;
        private readonly DeviceValidator _deviceValidator = new DeviceValidator();
        /// <summary>
        /// Anchored with ^ and $ so the whole address must match the resource mask, not just part
        /// of it; anything else falls through to the domain-name check in AddDeviceInternal.
        /// </summary>
        private readonly Regex _reIp = new Regex("^" + Resources.ManualServerControlVm_IP_MaskRegular + "$");
        #endregion

        #region Properties

        private clConfigServer CurrentServer { get { return _listServersControl.SelectedServer; } }


        #endregion

        #region IManualAddDeviceControlVm methods realization

        /// <summary>
        /// Clearing before setting ChannelsNumber to 1 makes the setter add exactly one fresh row
        /// built with index 0, whatever rows an earlier use left behind.
        /// </summary>
        public void Initialization(IListServersControlVm listServersControl)
        {
            _listServersControl = listServersControl;
            NewChannels.Clear();
            ChannelsNumber = 1;
        }

        #endregion

        #region Commands

        public DelegateCommand ManualAddDeviceCommand
        {
            get
            {
                // Created on first read and reused, with CanAddDevice as its can-execute check.
                return _manualAddDeviceCommand ??
                       (_manualAddDeviceCommand =
                        new DelegateCommand(AddDeviceInternal, CanAddDevice));
            }
        }

        private void AddDeviceInternal()
        {
            // Vendor stays Undefined while the SDK control protocol is chosen and becomes Onvif
            // otherwise.
            var device = new GARVOLIX.Client.Device.clDevice(CurrentServer)
            {
                Name = DeviceName,
                Channels = new List<GARVOLIX.Client.Device.clChannel>(ChannelsNumber),
                AlarmInPortNum = AlarmInputsNumber,
                AlarmOutPortNum = AlarmOutputsNumber,
                AdditionDate = DateTime.Now,
                Port = DevicePort,
                Login = DeviceLogin,
                Password = DevicePassword,
                HttpPort = DeviceHttpPort,
                RtspPort = DeviceRtspPort,
                RtspEnabled = UseRtsp,
                Vendor = UseSdkControlProtocol ? MarshalVendor.Undefined : MarshalVendor.Onvif
            };
            // Channel numbers are zero-based: with 3 rows the channels get Number 0, 1 and 2. Each
            // channel gets a main and an extra stream carrying that row's RTSP links, plus freshly
            // constructed record and pre-record settings.
            for (int i = 0; i < ChannelsNumber; i++)
            {
                var newChannel = NewChannels[i];
                device.Channels.Add(new GARVOLIX.Client.Device.clChannel
                {
                    CoupledDevice = device,
                    Name = newChannel.Name,
                    Number = i,
                    RecordSettings = new GARVOLIX.Client.Device.clChannelRecordSettings(),
                    PreRecordSettings = new GARVOLIX.Client.Device.clChannelPreRecordSettings(),
                    Streams = new List<GARVOLIX.Client.Device.clStream>
                    {
                      new GARVOLIX.Client.Device.clStream(new MarshalStream
                      {
                           Type = MarshalStreamTypes.MainStream,
                           RtspLink = newChannel.RtspMain
                      }),
                      new GARVOLIX.Client.Device.clStream(new MarshalStream
                      {
                           Type = MarshalStreamTypes.ExtraStream1,
                           RtspLink = newChannel.RtspExtra
                      })
                    }
                });
            }
            // A null or empty address leaves both Ip and DomainName unset and the device is still
            // added. An address matching the IP mask goes to Ip, and one passing the domain-name
            // check goes to DomainName. Anything else returns before AddAsNew, so no device is
            // added.
            if (!string.IsNullOrEmpty(DeviceAddress))
            {
                if (IsAdressIP())
                {
                    device.Ip = DeviceAddress;
                }
                else if (IpAddressHelper.CheckDomainName(DeviceAddress,false))
                {
                    device.DomainName = DeviceAddress;
                }
                else
                {
                    return;
                }
            }
            device.AddAsNew();
        }

        private Boolean CanAddDevice()
        {
            // Only the name gates the command; address, ports and channel links are not checked
            // here.
            return !string.IsNullOrWhiteSpace(DeviceName);
        }

        private bool IsAdressIP()
        {
            return _reIp.IsMatch(DeviceAddress);
        }
        #endregion

        #region IAddDeviceControlVm Members

        public IListServersControlVm ListServers
        {
            // Resolved from the IoC container on every read; this getter does not read the list
            // stored by Initialization, which is the one CurrentServer uses.
            get { return IoCServiceViewModels.Instance.Get<IListServersControlVm>(); }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public bool UseRtsp
        {
            get { return _useRtsp; }
            set
            {
                _useRtsp = value;
                RaisePropertyChanged("UseRtsp");
            }
        }

        /// <summary>
        /// Starts true, so a new form builds devices with an Undefined vendor until the user turns
        /// it off.
        /// </summary>
        private bool _useSdkControlProtocol = true;

        public bool UseSdkControlProtocol
        {
            get { return _useSdkControlProtocol; }
            set
            {
                _useSdkControlProtocol = value;
                // Turning the SDK protocol off also switches UseRtsp on; turning it back on leaves
                // UseRtsp as it is.
                if (value == false)
                {
                    UseRtsp = true;
                }
                RaisePropertyChanged("UseSdkControlProtocol");
            }
        }


        #region Кол-во каналов

        public int ChannelsNumber
        {
            get { return _channelsNumber; }
            set
            {
                _channelsNumber = value;
                var newChannelDiff = _channelsNumber - NewChannels.Count;
                if (newChannelDiff > 0)
                {
                    var newReChannels = Enumerable.Range(NewChannels.Count, newChannelDiff).Select(i => new NewChannelVm
                    {
                        Name = string.Format(Resources.DefaultChannelNameFormat, i),
                        RtspMain = "rtsp://",
                        RtspExtra = "rtsp://",
                        CanDetectMotion = true
                    });
                    NewChannels.AddRange(newReChannels);
                }
                else
                {
                    NewChannels.RemoveRange(NewChannels.Skip(_channelsNumber));
                }
                RaisePropertyChanged("ChannelsNumber");
            }
        }


        /// <summary>
        /// Created by the constructor and only replaced privately, so it is not null after
        /// construction.
        /// </summary>
        public AsyncObservableCollection<NewChannelVm> NewChannels { get; private set; }
        #endregion

        #region Кол-во входов/выходов

        public int AlarmInputsNumber
        {
            get { return _alarmInputsNumber; }
            set
            {
                _alarmInputsNumber = value;
                RaisePropertyChanged("AlarmInputsNumber");
            }
        }

        public int AlarmOutputsNumber
        {
            get { return _alarmOutputsNumber; }
            set
            {
                _alarmOutputsNumber = value;
                RaisePropertyChanged("AlarmOutputsNumber");
            }
        }
        #endregion


        #region DeviceAddress, Ports
        /// <summary>
        /// These auto-properties raise no PropertyChanged, so a view is not told when code changes
        /// them.
        /// </summary>
        public string DeviceAddress { get; set; }
        public int DevicePort { get; set; }
        public int DeviceRtspPort { get; set; }
        public int DeviceHttpPort { get; set; }

        public string DeviceLogin { get; set; }
        public string DevicePassword { get; set; }

        public ManualAddDeviceControlVm()
        {
            NewChannels = new AsyncObservableCollection<NewChannelVm>();
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            // Always the same fixed text; per-field messages come from the indexer.
            get { return "error"; }
        }

        /// <summary>
        /// Only DeviceName is validated, through DeviceValidator; every other column returns null,
        /// which IDataErrorInfo treats as no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "DeviceName":
                        return _deviceValidator.ValidateName(DeviceName);


                    default:
                        return null;
                }
            }
        }

        #endregion

        #endregion

        #region ITabHeader Members

        public string Header
        {
            get { return Resources.ManualAddDeviceControlVm_Header; }
        }

        #endregion
    }
}
