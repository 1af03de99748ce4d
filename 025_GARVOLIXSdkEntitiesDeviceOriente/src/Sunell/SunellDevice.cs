/*
 * Models a Sunell recorder or camera: it pulls summary and stream parameters through
 * SunellSdkImplementor and exposes them as the common Device properties. GetDeviceSettings fills
 * the model and device names, alarm port and channel counts, device type, serial and the stream
 * mask, using the first online connection. The constructor subscribes to the implementor's shared
 * status event. The handler turns an offline report for this address and port into a disconnect
 * followed by reconnect attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.SdkWrapper.Sunell;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    /// <summary>
    /// Класс устройства для вендора Sunell
    /// </summary>
    [Serializable]
    public sealed class SunellDevice : Device
    {
        protected override string GetModelName()
        {
            return _deviceSummaryParam.szProductModel;
        }

        protected override string GetDeviceName()
        {
            return _deviceSummaryParam.szDeviceName;
        }


        DeviceSummaryParam _deviceSummaryParam;
        DeviceTypes _deviceType;

        /// <summary>
        /// The implementor is a singleton, so every SunellDevice receives every status update and
        /// the handler has to filter by IP and Port.
        /// </summary>
        public SunellDevice(string ipAddress, int port, string userName, string password, Guid guid)
            : base(ipAddress, port, userName, password, guid)
        {
            ((SunellSdkImplementor)Imp).DeviceStatusUpdate += OnDeviceStatusUpdate;
        }

        void OnDeviceStatusUpdate(object sender, SunellDeviceStatusEventArgs sunellDeviceStatusEventArgs)
        {
            if ((sunellDeviceStatusEventArgs.IpAddress == IP) && (sunellDeviceStatusEventArgs.Port == Port))
            {
                // Online reports are ignored here; only a device that is Connected and not yet
                // flagged as disconnected is switched to NotAvailable, so repeated offline reports
                // raise OnDisconnect and start reconnect attempts only once.
                if (!sunellDeviceStatusEventArgs.IsOnline) //девайс не в сети
                {
                    if (Status == DeviceStatuses.Connected)
                    {
                        if (!IsDisconnected)
                        {
                            Status = DeviceStatuses.NotAvailable;
                            IsDisconnected = true;
                            OnDisconnect();
                            StartReconnectAttempts();
                        }
                    }
                }
            }
        }

        protected override SdkImplementor Imp
        {
            get { return SunellSdkImplementor.Instance; }
        }

        public override MarshalVendor Vendor
        {
            get { return MarshalVendor.Sunell; }
        }

        /// <summary>
        /// Codes -507 and -508 count as authorization errors and -515 as a locked account; any
        /// other code matches neither check.
        /// </summary>
        protected override bool IsAutorizationError(int error)
        {
            return error == -507 ||
                   error == -508;
        }

        protected override bool IsDeviceAccountLockedError(int error)
        {
            return error == -515;
        }

        protected override void FillDeviceAttributesFromConnectionStructures(DeviceConnection deviceConnection)
        {
        }

        public override VendorFactory Factory
        {
            get { return SunellFactory.Instance; }
        }

        /// <summary>
        /// Returns a one-item list with the first stream's name; any exception while reading it,
        /// such as an empty stream array, gives a single empty string instead.
        /// </summary>
        public override List<string> GetChannelNames()
        {
            try
            {
                return new List<string> { _allAvStreamParam.AvStreamParams[0].szStreamName };
            }
            catch
            {
                return new List<string> { string.Empty };
            }
        }

        AllAvStreamParam _allAvStreamParam;
        StreamTypes _extraStreamNum;
        protected override void GetDeviceSettings()
        {
            // First picks the first connection with IsOnline set and throws
            // InvalidOperationException when none is online; the stream query below works the same
            // way.
            _deviceSummaryParam = ((SunellSdkImplementor)Imp).GetDeviceSettings(
                DeviceConnections.First(connection => connection.IsOnline));

            // The casts keep only the low byte of each count.
            AlarmInPortNum = (byte)_deviceSummaryParam.nAlarmInNum;
            AlarmOutPortNum = (byte)_deviceSummaryParam.nAlarmOutNum;
            ChannelNum = (byte)_deviceSummaryParam.nCameraNum;

            // Any device type other than DVR, DVS or NVR is treated as an IP camera.
            switch (_deviceSummaryParam.nDeviceType)
            {
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.DVR:
                    _deviceType = DeviceTypes.Dvr;
                    break;
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.DVS:
                    _deviceType = DeviceTypes.Dvs;
                    break;
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.NVR:
                    _deviceType = DeviceTypes.Nvr;
                    break;
                default:
                    _deviceType = DeviceTypes.Ipc;
                    break;
            }

            Serial = Imp.StringToBytes(_deviceSummaryParam.szDeviceId);

            _allAvStreamParam = ((SunellSdkImplementor)Imp).GetAllAvStreamParam(
                DeviceConnections.First(connection => connection.IsOnline));
            // At most two streams are counted, and each counted stream sets one low bit of the
            // mask: StreamNum 3 is capped to 2 and sets bits 0 and 1, giving 3, while StreamNum 1
            // gives 1.
            if (_allAvStreamParam.StreamNum > 2)
                _allAvStreamParam.StreamNum = 2;
            for (int i = 0; i < _allAvStreamParam.StreamNum; i++)
                _extraStreamNum |= (StreamTypes)(1 << i);
        }

        public override StreamTypes ExtraStreamNum
        {
            get { return _extraStreamNum; }
        }

        public override DeviceTypes DeviceType
        {
            get { return _deviceType; }
        }

        public override bool PtzEnabled
        {
            get { return false; }
        }
    }
}
