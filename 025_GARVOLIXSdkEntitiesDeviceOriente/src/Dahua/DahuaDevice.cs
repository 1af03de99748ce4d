/*
 * Represents one Dahua device on top of the shared Device base. Login creates a Dahua connection
 * through the factory, logs in synchronously and copies port counts, channel count, serial and
 * device type from the returned info. GetDeviceSettings then reads the system attribute config and
 * production definition that ExtraStreamNum, DeviceType, model name and PtzEnabled read later.
 * Disconnects come from the singleton implementor's event and are matched to this device by IP and
 * port before reconnect attempts start. Device type and the JSON configuration flag are computed
 * on first read and cached.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.SdkWrapper;
    using GARVOLIX.SdkWrapper.Dahua;

    #endregion

    /// <summary>
    /// Because _systemAttrCfg is marked NonSerialized, it is not restored by deserialization and
    /// has to be filled again by GetDeviceSettings.
    /// </summary>
    [Serializable]
    public sealed class DahuaDevice : Device
    {
        [NonSerialized]
        private DhdevSystemAttrCfg _systemAttrCfg;

        /// <summary>
        /// Filled by Login or FillDeviceAttributesFromConnectionStructures when dvrType parses as
        /// NetDeviceType; otherwise DeviceType fills it from SystemAttrCfg on first read.
        /// </summary>
        private NetDeviceType? _netDeviceType;

        /// <summary>
        /// Stays null when QueryProductionDefinition throws, and PtzEnabled then reports false.
        /// </summary>
        private DhProductionDefinition _dhProductionDefinition;

        /// <summary>
        /// Null means not yet queried; only a successful query sets it, so a failed query returns
        /// false and the next read tries again.
        /// </summary>
        private bool? _isJsonParamatersConfigurationEnabled = null;

        /// <summary>
        /// Imp is the shared singleton, so every DahuaDevice subscribes to the same event and
        /// receives every disconnect; OnDeviceDisconnect filters by address.
        /// </summary>
        public DahuaDevice(string ipAddress, int port, string userName, string password, Guid guid)
            : base(ipAddress, port, userName, password, guid)
        {
            ((DahuaSdkImplementor)Imp).DeviceDisconnect += OnDeviceDisconnect;
        }

        private void OnDeviceDisconnect(object sender, DahuaDisconnectEventArgs dahuaDisconnectEventArgs)
        {
            // The IsDisconnected check makes repeated disconnect events for the same address start
            // reconnect attempts only once.
            if (dahuaDisconnectEventArgs.Ip.ToString() == IP &&
                dahuaDisconnectEventArgs.Port == Port &&
                !IsDisconnected)
            {
                // Status and flag are set before notifying, so any further event for this address
                // fails the check above.
                Status = DeviceStatuses.NotAvailable;
                IsDisconnected = true;

                OnDisconnect();
                StartReconnectAttempts();
            }
        }

        protected override SdkImplementor Imp
        {
            get
            {
                return DahuaSdkImplementor.Instance;
            }
        }

        public override MarshalVendor Vendor
        {
            get
            {
                return MarshalVendor.Dahua;
            }
        }

        public override VendorFactory Factory
        {
            get
            {
                return DahuaFactory.Instance;
            }
        }

        public override StreamTypes ExtraStreamNum
        {
            get
            {
                // Casts the DSP stream capability value straight to StreamTypes; it reads
                // _systemAttrCfg, so GetDeviceSettings must have run first.
                return (StreamTypes)_systemAttrCfg.DspEncodeCap.StreamCap;
            }
        }

        internal DhdevSystemAttrCfg SystemAttrCfg
        {
            get
            {
                return _systemAttrCfg;
            }
        }

        public bool IsJsonParamatersConfigurationEnabled
        {
            get
            {
                if (_isJsonParamatersConfigurationEnabled.HasValue)
                    return _isJsonParamatersConfigurationEnabled.Value;

                try
                {
                    // FirstOrDefault yields null when there are no connections; whatever the
                    // capability query then throws is caught below and returns false without
                    // caching.
                    var connection = DeviceConnections.FirstOrDefault();
                    var devEnableInfo = ((DahuaSdkImplementor)Imp).GetDeviceCapacities(connection);
                    // Only element 30 is read: 1 caches true, any other value caches false.
                    _isJsonParamatersConfigurationEnabled = (devEnableInfo.IsFuncEnabled[30] == 1);
                }
                catch (Exception)
                {
                    return false;  
                }
                return _isJsonParamatersConfigurationEnabled.Value;
            }
        }

        public override DeviceTypes DeviceType
        {
            get
            {
                if (!_netDeviceType.HasValue)
                {
                    _netDeviceType = SystemAttrCfg.netDeviceType;
                }
                return DahuaSdkImplementor.ConvertDeviceType(_netDeviceType.Value);
            }
        }

        public override bool PtzEnabled
        {
            get
            {
                return _dhProductionDefinition != null && _dhProductionDefinition.bPtz == 1;
            }
        }

        protected override string GetModelName()
        {
            return Imp.BytesToString(_systemAttrCfg.DevModelType);
        }

        protected override string GetDeviceName()
        {
            // First throws InvalidOperationException when no connection is online; GetChannelNames
            // and GetDeviceSettings behave the same way.
            var connection = DeviceConnections.First(connection1 => connection1.IsOnline);
            return ((DahuaSdkImplementor)Imp).GetMachineSettings(connection).MachineName;
        }

        public override List<string> GetChannelNames()
        {
            var connection = DeviceConnections.First(connection1 => connection1.IsOnline);
            return Imp.GetChannelNames(connection, ChannelNum);
        }

        protected override void GetDeviceSettings()
        {
            var deviCcConnection = DeviceConnections.First(connection => connection.IsOnline);
            // A failure here propagates to the caller. A failure of the production query is only
            // logged and leaves the earlier value in place, which is null if no query has
            // succeeded.
            _systemAttrCfg = ((DahuaSdkImplementor)Imp).GetDeviceSettings(deviCcConnection);
            try
            {
                _dhProductionDefinition = ((DahuaSdkImplementor) Imp).QueryProductionDefinition(deviCcConnection);
            }
            catch (GarvolixVssSdkWrapperException)
            {
                Logger.Error("Возникла ошибка при вызове QueryProductionDefinition() для {0} {1}", DeviceType, IP);
            }
        }

        internal override DeviceConnection Login()
        {
            // If devConnection.Login throws, the connection is never added and no attribute is
            // changed.
            var devConnection = Factory.CreateConnection(this);

            var netDeviceInfo = (NetDeviceInfo)devConnection.Login();

            AlarmInPortNum = netDeviceInfo.alarmInPortNum;
            AlarmOutPortNum = netDeviceInfo.alarmOutPortNum;
            ChannelNum = netDeviceInfo.channelNum;

            NetDeviceType netDeviceType;
            // Parses dvrType's text: a member name or any number succeeds, and a number succeeds
            // even if no member has that value. On failure the cached type is kept.
            if (Enum.TryParse(netDeviceInfo.dvrType.ToString(), out netDeviceType))
            {
                _netDeviceType = netDeviceType;
            }

            Serial = netDeviceInfo.serial;

            AddDeviceConnection(devConnection);

            return devConnection;
        }

        protected override bool IsAutorizationError(int error)
        {
            // Error codes 1, 2 and 6 count as authorization errors and 5 as a locked account; any
            // other code is neither.
            return error == 1 || error == 2 || error == 6;
        }

        protected override bool IsDeviceAccountLockedError(int error)
        {
            return error == 5;
        }

        protected override void FillDeviceAttributesFromConnectionStructures(DeviceConnection deviceConnection)
        {
            // A connection of another vendor is silently ignored.
            var dahuaDeviceConnection = deviceConnection as DahuaDeviceConnection;

            if (dahuaDeviceConnection == null)
                return;

            // In the default unchecked context the byte casts keep only the low 8 bits, so 300
            // would become 44.
            AlarmInPortNum = (byte)dahuaDeviceConnection.NetDeviceInfoEx.alarmInPortNum;
            AlarmOutPortNum = (byte)dahuaDeviceConnection.NetDeviceInfoEx.alarmOutPortNum;
            ChannelNum = (byte)dahuaDeviceConnection.NetDeviceInfoEx.channelNum;
            NetDeviceType netDeviceType;
            var objDvrType = dahuaDeviceConnection.NetDeviceInfoEx.dvrType;

            if (Enum.TryParse(objDvrType.ToString(), out netDeviceType))
            {
                _netDeviceType = netDeviceType;
            }

            Serial = dahuaDeviceConnection.NetDeviceInfoEx.serial;
        }
    }
}
