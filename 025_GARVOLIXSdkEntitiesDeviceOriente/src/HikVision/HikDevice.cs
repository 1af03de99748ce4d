/*
 * Device type for this vendor. It fills its attributes from the login info and from the device and
 * channel config read through HikSdkImplementor. It maps channel order positions to SDK channel
 * numbers. It tracks link loss through the implementor's shared DeviceException event.
 * GetDeviceSettings must run before DeviceType, model name or device name give real values; until
 * then those read an all-default config struct. Channel enable checks fall back to a plain range
 * test when the IP channel config could not be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    [Serializable]
    public sealed class HikDevice : Device
    {
        private byte _netDeviceType;
        private StreamTypes _extraStreamNum;
        private NetDvrIpParaCfgV40? _ipParaCfg;
        private NetDvrDeviceCfgV40 _deviceCfgV40;
        /// <summary>
        /// Subscribes to the singleton implementor, so every device sees every SDK exception and
        /// filters by its own connections.
        /// </summary>
        public HikDevice(string ipAddress, int port, string userName, string password, Guid guid) : base(ipAddress, port, userName, password, guid)
        {
            ((HikSdkImplementor) Imp).DeviceException += OnDeviceException;
        }

        /// <summary>
        /// Acts only when one of this device's connections has the event's login id and alarm
        /// handle.
        /// </summary>
        private void OnDeviceException(object sender, HikDeviceExceptionEventArgs hikDeviceExceptionEventArgs)
        {
            if (DeviceConnections.Any(connection => ((HikDeviceConnection) connection).LoginId == hikDeviceExceptionEventArgs.UserId &&
                                                   ((HikDeviceConnection) connection).AlarmHandle == hikDeviceExceptionEventArgs.Handle))
            {
                if (hikDeviceExceptionEventArgs.MessageType == HikExceptionMessageTypes.NETWORK_RECV_ERROR)
                {
                    // IsDisconnected ensures OnDisconnect fires once per outage however many
                    // receive errors arrive.
                    if (!IsDisconnected)
                    {
                        Status = DeviceStatuses.NotAvailable;
                        IsDisconnected = true;
                        OnDisconnect();
                    }
                }

                if (hikDeviceExceptionEventArgs.MessageType == HikExceptionMessageTypes.RESUME_LINK)
                {
                    // A resumed link sets Status back to Connected but leaves IsDisconnected as it
                    // is.
                    if (Status != DeviceStatuses.Connected)
                    {
                        Status = DeviceStatuses.Connected;
                    }
                }
            }
        }

        
        protected override SdkImplementor Imp
        {
            get { return HikSdkImplementor.Instance; }
        }

        public override GARVOLIX.MarshalObjects.Marshal.MarshalVendor Vendor
        {
            get { return GARVOLIX.MarshalObjects.Marshal.MarshalVendor.HikVision; }
        }

        public override VendorFactory Factory
        {
            get { return HikFactory.Instance; }
        }

        public override StreamTypes ExtraStreamNum
        {
            get { return _extraStreamNum; }
        }

        public override DeviceTypes DeviceType
        {
            get { return HikSdkImplementor.ConvertDeviceType(_deviceCfgV40.wDevType); }
        }

        public override bool PtzEnabled
        {
            get { return false; }
        }

        protected override string GetModelName()
        {
            return _deviceCfgV40.DevTypeName;
        }

        protected override string GetDeviceName()
        {
            return _deviceCfgV40.DvrName;
        }

        protected override bool IsAutorizationError(int error)
        {
            return error == 1;
        }

        protected override bool IsDeviceAccountLockedError(int error)
        {
            return error == 46 ||
                   error == 52;
        }

        /// <summary>
        /// ChannelNum counts analog plus IP channels, whereas Login sets it from analog channels
        /// alone.
        /// </summary>
        protected override void FillDeviceAttributesFromConnectionStructures(DeviceConnection deviceConnection)
        {
            var connection = deviceConnection as HikDeviceConnection;
            if (connection == null)
            {
                return;
            }

            AlarmInPortNum = connection.DeviceInfo.AlarmInPortNum;
            AlarmOutPortNum = connection.DeviceInfo.AlarmOutPortNum; 
            // The sum is cut to a byte, so a total above 255 wraps.
            ChannelNum = (byte)(connection.DeviceInfo.ChanNum + connection.DeviceInfo.IPChanNum);
            _netDeviceType = connection.DeviceInfo.DVRType;
            Serial = connection.DeviceInfo.SerialNumber;
            // MultiStream is shifted above the two lowest bits, which are always set: MultiStream
            // 1 gives 4|1|2 = 7.
            _extraStreamNum = (StreamTypes)((connection.DeviceInfo.MultiStream << 2) | 0x1 | 0x2);
        }

        /// <summary>
        /// channelNum is a zero-based order index. With IP config, analog indexes come first, then
        /// digital ones.
        /// </summary>
        protected override bool ChannelIsEnabled(int channelNum)
        {
            bool result = false;

            // No IP config was read, so any index in 0..ChannelNum-1 counts as enabled.
            if (!_ipParaCfg.HasValue)
            {
                return (channelNum >= 0) && (channelNum < ChannelNum);
            }

            if (channelNum < _ipParaCfg.Value.AChanNum)
            {
                if (_ipParaCfg.Value.AnalogChanEnable[channelNum] > 0)
                {
                    result = true;
                }
            }
            else if (channelNum - _ipParaCfg.Value.AChanNum < _ipParaCfg.Value.DChanNum)
            {
                // Digital slots follow the analog ones: with AChanNum 4, index 6 reads
                // IPDevInfo[2]. An index past both ranges stays false.
                if (_ipParaCfg.Value.IPDevInfo[channelNum - _ipParaCfg.Value.AChanNum].Enable > 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Needs an online connection, else -1. With ChanNum 4, StartChan 1, IPChanNum 8 and
        /// StartDChan 33, order 2 gives 3, order 5 gives 33+5-4 = 34, and order 12 gives -1.
        /// </summary>
        protected override int GetChannelNumberBySuccessionOrder(int orderNum)
        {
            var connection = (HikDeviceConnection)DeviceConnections.FirstOrDefault(connection1 => connection1.IsOnline);

            if (connection == null)
            {
                return -1;
            }

            byte analogChanNum = connection.DeviceInfo.ChanNum;
            byte digitalChanNum = connection.DeviceInfo.IPChanNum;
            byte analogStartChan = connection.DeviceInfo.StartChan;
            byte digitalStartChan = connection.DeviceInfo.StartDChan;

            int channelNumber = -1;
            if (orderNum < analogChanNum)
            {
                channelNumber = analogStartChan + orderNum;
            }
            else if (orderNum < analogChanNum + digitalChanNum)
            {
                channelNumber = digitalStartChan + orderNum - analogChanNum;
            }

            return channelNumber;
        }

        /// <summary>
        /// One entry per channel in Channels order. Any failure, including no online connection,
        /// yields an empty string, so the list stays aligned with the channels.
        /// </summary>
        public override List<string> GetChannelNames()
        {
            var channelNameList = new List<string>();
            string nameString;
            foreach (var channel in Channels)
            {
                try
                {
                    NetDvrPiccfgV30 channelSettings = ((HikSdkImplementor)Imp).GetChannelSettings(
                        DeviceConnections.First(connection => connection.IsOnline), channel.ChannelNumber);
                    nameString = Imp.BytesToString(channelSettings.sChanName);
                }
                catch (Exception)
                {
                    nameString = string.Empty;
                }
                channelNameList.Add(nameString);
            }

            return channelNameList;
        }

        /// <summary>
        /// A failure reading the device config propagates. A failure reading channel accessibility
        /// is only logged, leaving _ipParaCfg as it was, so ChannelIsEnabled may use the range
        /// fallback.
        /// </summary>
        protected override void GetDeviceSettings()
        {
            DeviceConnection connection = DeviceConnections.First(connection1 => connection1.IsOnline);
            _deviceCfgV40 = ((HikSdkImplementor)Imp).GetDeviceSettings(connection);

            try
            {
                _ipParaCfg = ((HikSdkImplementor)Imp).GetChannelsAccessibility(DeviceConnections.First(connection1 => connection1.IsOnline));
            }
            catch (Exception e)
            {
                Logger.Error("Данное устройство {0} выдало ошибку: {1}", IP, e.Message);
            }
        }

        /// <summary>
        /// Logs in through a new connection made by the factory, copies the basic attributes from
        /// the returned info and registers the connection. The cast requires the factory's
        /// connection to return DeviceInfoV30.
        /// </summary>
        internal override DeviceConnection Login()
        {
            DeviceConnection deviceConnection = Factory.CreateConnection(this);
            var devInfo = (DeviceInfoV30)deviceConnection.Login();

            AlarmInPortNum = devInfo.AlarmInPortNum;
            AlarmOutPortNum = devInfo.AlarmOutPortNum;
            ChannelNum = devInfo.ChanNum;
            _netDeviceType = devInfo.DVRType;
            Serial = devInfo.SerialNumber;

            AddDeviceConnection(deviceConnection);
            return deviceConnection;
        }
    }
}
