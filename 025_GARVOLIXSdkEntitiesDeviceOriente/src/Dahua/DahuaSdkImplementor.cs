namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.SdkWrapper.Dahua;

    #endregion

    /// <summary>
    /// Dahua implementor: the network SDK (DhClient) for devices, live video, records and alarms,
    /// and the play SDK (DhPlay) for decoding into windows and local files.
    /// </summary>
    public sealed class DahuaSdkImplementor : SdkImplementor
    {
        /// <summary>
        /// Channel argument of the whole-device configuration commands.
        /// </summary>
        private const int InvalidChannel = -1;

        /// <summary>
        /// Each channel name takes a fixed 32-byte slot in the SDK's channel name buffer.
        /// </summary>
        private const int ChannelNameLength = 32;

        /// <summary>
        /// Size of the play SDK's source buffer for a live stream bound to a window.
        /// </summary>
        private const uint StreamBufferPoolSize = 900 * 1024;

        /// <summary>
        /// The callback delegates are kept in fields so that they live as long as the native SDK
        /// holds pointers to them.
        /// </summary>
        private readonly FDisConnect _cbDisConnect;
        private FSearchDevices _cbSearchDevices;
        private Action<SearchDevicesEventArgs> _onNewDevice;
        private int _searchHandle;

        #region Singleton

        private DahuaSdkImplementor()
        {
            // The SDK is initialised once, with the disconnect callback, and alarm messages of all
            // listened devices go to the alarm service.
            _cbDisConnect = DisConnect;
            DhClient.Init(_cbDisConnect);
            DhClient.SetDvrMessCallBack(DahuaAlarmService.Instance.FMessCallBack);
        }

        /// <summary>
        /// Возвращает единственный экземпляр класса DahuaSdkImplementor.
        /// </summary>
        public static DahuaSdkImplementor Instance
        {
            get { return Singleton<DahuaSdkImplementor>.Instance; }
        }

        ~DahuaSdkImplementor()
        {
            DhClient.Cleanup();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from the SDK's thread when a logged-in device drops its connection; every Dahua
        /// device checks the address against its own.
        /// </summary>
        internal event EventHandler<DahuaDisconnectEventArgs> DeviceDisconnect;

        private void DisConnect(int loginId, StringBuilder ip, int port, IntPtr dwUser)
        {
            var handler = DeviceDisconnect;
            if (handler != null) handler(this, new DahuaDisconnectEventArgs(loginId, ip, port, dwUser));
        }

        #endregion

        internal override VendorFactory Factory
        {
            get { return DahuaFactory.Instance; }
        }

        internal override AlarmService AlarmService
        {
            get { return DahuaAlarmService.Instance; }
        }

        /// <summary>
        /// Maps the SDK's product series to the device kind: IPC series to Ipc, the speed dome
        /// series to the dome kind, the NVS, NVD, SVR, NVR and PC-NVR series to theirs, the mixed
        /// DVR to HDvr and every other DVR series to Dvr. Anything else is Other.
        /// </summary>
        public static DeviceTypes ConvertDeviceType(NetDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                case NetDeviceType.NetIpcSerial:
                    return DeviceTypes.Ipc;
                case NetDeviceType.NetSdipSerial:
                    return DeviceTypes.Dvs;
                case NetDeviceType.NetNvsMpeg1:
                case NetDeviceType.NetNvsB:
                case NetDeviceType.NetNvsC:
                case NetDeviceType.NetNvsS:
                case NetDeviceType.NetNvsE:
                    return DeviceTypes.Nvs;
                case NetDeviceType.NetNvdSerial:
                    return DeviceTypes.Nvd;
                case NetDeviceType.NetSvrSerial:
                case NetDeviceType.NetSvrBs:
                    return DeviceTypes.Svr;
                case NetDeviceType.NetNvrSerial:
                    return DeviceTypes.Nvr;
                case NetDeviceType.NetPcNvr:
                    return DeviceTypes.PcNvr;
                case NetDeviceType.NetDvrMixDvr:
                    return DeviceTypes.HDvr;
                case NetDeviceType.NetDvrNonrealtimeMace:
                case NetDeviceType.NetDvrNonrealtime:
                case NetDeviceType.NetDvrMpeg1_2:
                case NetDeviceType.NetDvrMpeg1_8:
                case NetDeviceType.NetDvrMpeg4_8:
                case NetDeviceType.NetDvrMpeg4_16:
                case NetDeviceType.NetDvrMpeg4Sx2:
                case NetDeviceType.NetDvrMpeg4St2:
                case NetDeviceType.NetDvrMepg4Sh2:
                case NetDeviceType.NetDvrMpeg4Gbe:
                case NetDeviceType.NetDvrMpeg4Nvsii:
                case NetDeviceType.NetDvrStdNew:
                case NetDeviceType.NetDvrDdns:
                case NetDeviceType.NetDvrAtm:
                case NetDeviceType.NetDvrNewProtocol:
                case NetDeviceType.NetDvrN5:
                case NetDeviceType.NetDvrN51:
                case NetDeviceType.NetDvrN52:
                case NetDeviceType.NetDvrN56:
                    return DeviceTypes.Dvr;
                default:
                    return DeviceTypes.Other;
            }
        }

        private static int LoginId(DeviceConnection deviceConnection)
        {
            return ((DahuaDeviceConnection)deviceConnection).LoginId;
        }

        #region Login

        public int Login(string ip, ushort port, string userName, string password, out NetDeviceInfo netDeviceInfo)
        {
            return DhClient.Login(ip, port, userName, password, out netDeviceInfo);
        }

        /// <summary>
        /// Asynchronous login: the result comes to the callback.
        /// </summary>
        public int StartLogin(string ip, ushort port, string userName, string password, FHaveLogin cbHaveLogin)
        {
            return DhClient.StartLogin(ip, port, userName, password, cbHaveLogin);
        }

        public void StopLogin(int startLoginId)
        {
            DhClient.StopLogin(startLoginId);
        }

        public override void Logout(int loginId)
        {
            DhClient.Logout(loginId);
        }

        #endregion

        #region Settings

        public DhdevSystemAttrCfg GetDeviceSettings(DeviceConnection deviceConnection)
        {
            return GetStructure<DhdevSystemAttrCfg>((ptr, structSize) =>
                DhClient.GetDevConfig(LoginId(deviceConnection), DevConfigCommand.SystemInfo, InvalidChannel, ptr, (uint)structSize));
        }

        public DhdevMachineCfg GetMachineSettings(DeviceConnection deviceConnection)
        {
            return GetStructure<DhdevMachineCfg>((ptr, structSize) =>
                DhClient.GetDevConfig(LoginId(deviceConnection), DevConfigCommand.DhDevMachineCfg, InvalidChannel, ptr, (uint)structSize));
        }

        public DhdevChannelCfg GetChannelSettings(DeviceConnection deviceConnection, int channelNumber)
        {
            return GetStructure<DhdevChannelCfg>((ptr, structSize) =>
                DhClient.GetDevConfig(LoginId(deviceConnection), DevConfigCommand.ChannelCfg, channelNumber, ptr, (uint)structSize));
        }

        public void SetChannelSettings(DeviceConnection deviceConnection, int channelNumber, DhdevChannelCfg channelCfg)
        {
            SetStructure(channelCfg, (ptr, structSize) =>
                DhClient.SetDevConfig(LoginId(deviceConnection), DevConfigCommand.ChannelCfg, channelNumber, ptr, (uint)structSize));
        }

        public DhdevWatermarkCfg GetWatermarkSettings(DeviceConnection deviceConnection, int channelNumber)
        {
            return GetStructure<DhdevWatermarkCfg>((ptr, structSize) =>
                DhClient.GetDevConfig(LoginId(deviceConnection), DevConfigCommand.DhDevWatermarkCfg, channelNumber, ptr, (uint)structSize));
        }

        public void SetWatermarkSettings(DeviceConnection deviceConnection, int channelNumber, DhdevWatermarkCfg watermarkCfg)
        {
            SetStructure(watermarkCfg, (ptr, structSize) =>
                DhClient.SetDevConfig(LoginId(deviceConnection), DevConfigCommand.DhDevWatermarkCfg, channelNumber, ptr, (uint)structSize));
        }

        public DhWatermarkCap GetWatermarkAbility(DeviceConnection deviceConnection)
        {
            return GetStructure<DhWatermarkCap>((ptr, structSize) =>
                (uint)DhClient.QuerySystemInfo(LoginId(deviceConnection), SystemAbilityTypes.Watermark, ptr, structSize));
        }

        /// <summary>
        /// The device's table of enabled functions (index 30: configuration through JSON).
        /// </summary>
        public DhDevEnableInfo GetDeviceCapacities(DeviceConnection deviceConnection)
        {
            return GetStructure<DhDevEnableInfo>((ptr, structSize) =>
                (uint)DhClient.QuerySystemInfo(LoginId(deviceConnection), SystemAbilityTypes.DevallInfo, ptr, structSize));
        }

        public DhProductionDefinition QueryProductionDefinition(DeviceConnection deviceConnection)
        {
            return DhClient.QueryProductionDefinition(LoginId(deviceConnection));
        }

        /// <summary>
        /// The SDK returns the names of all channels in one buffer of fixed 32-byte slots; the
        /// first channelCount slots are read.
        /// </summary>
        public override List<string> GetChannelNames(DeviceConnection deviceConnection, int channelCount)
        {
            var buffer = new byte[channelCount * ChannelNameLength];
            int returnedCount;
            DhClient.QueryChannelName(LoginId(deviceConnection), buffer, out returnedCount);

            var names = new List<string>();
            for (var i = 0; i < channelCount; i++)
            {
                var slot = new byte[ChannelNameLength];
                Array.Copy(buffer, i * ChannelNameLength, slot, 0, ChannelNameLength);
                names.Add(BytesToString(slot));
            }
            return names;
        }

        #endregion

        #region Search Devices

        public override void StartSearchDevices(Action<SearchDevicesEventArgs> onNewDevice, string localIp = null)
        {
            // Replaced on every call, so the most recent caller receives the devices found. A
            // search already running goes on.
            _onNewDevice = onNewDevice;
            if (_searchHandle != 0)
                return;

            _cbSearchDevices = SearchDevicesCb;
            _searchHandle = DhClient.StartSearchDevices(_cbSearchDevices, localIp);
        }

        public override void StopSearchDevices()
        {
            // Nothing to stop when no search was started.
            if (_searchHandle == 0)
                return;

            try
            {
                DhClient.StopSearchDevices(_searchHandle);
            }
            finally
            {
                _searchHandle = 0;
                _onNewDevice = null;
            }
        }

        private void SearchDevicesCb(DeviceNetInfoEx deviceNetInfoEx, IntPtr dwUser)
        {
            var onNewDevice = _onNewDevice;
            if (onNewDevice == null)
                return;

            var deviceSearchInfo = new DeviceSearchInfo(Factory, deviceNetInfoEx.ipAddress, deviceNetInfoEx.port,
                deviceNetInfoEx.deviceType, deviceNetInfoEx.serialNo, deviceNetInfoEx.videoInputCh,
                deviceNetInfoEx.remoteVideoInputCh, deviceNetInfoEx.videoOutputCh, deviceNetInfoEx.alarmInputCh,
                deviceNetInfoEx.alarmOutputCh, deviceNetInfoEx.mac);
            onNewDevice(new SearchDevicesEventArgs(deviceSearchInfo));
        }

        #endregion

        #region Live video

        /// <summary>
        /// The main stream and extra streams 1 to 3 are opened by their own real play types; the
        /// video comes only through the data callback, no window is given to the SDK.
        /// </summary>
        public override int RealPlayStart(DeviceConnection deviceConnection, int channelNum, StreamTypes streamType)
        {
            RealplayTypes realplayType;
            switch (streamType)
            {
                case StreamTypes.ExtraStream1:
                    realplayType = RealplayTypes.RealPlay1;
                    break;
                case StreamTypes.ExtraStream2:
                    realplayType = RealplayTypes.RealPlay2;
                    break;
                case StreamTypes.ExtraStream3:
                    realplayType = RealplayTypes.RealPlay3;
                    break;
                default:
                    realplayType = RealplayTypes.RealPlay0;
                    break;
            }
            return DhClient.RealPlayEx(LoginId(deviceConnection), channelNum, IntPtr.Zero, realplayType);
        }

        public override void RealPlayStop(int playId)
        {
            DhClient.StopRealPlayEx(playId);
        }

        /// <summary>
        /// A null callback detaches the data delivery.
        /// </summary>
        public override void SetRealDataCallBack(int playId, Delegate cbRealDataCallBack)
        {
            DhClient.SetRealDataCallBack(playId, (FRealDataCallBack)cbRealDataCallBack);
        }

        public override void StartRecord(int playId, string fileName)
        {
            DhClient.SaveRealData(playId, fileName);
        }

        public override void StopRecord(int playId)
        {
            DhClient.StopSaveRealData(playId);
        }

        /// <summary>
        /// Opens a play port in real-time stream mode that decodes into the window; the stream's
        /// data is then fed to it with InputData.
        /// </summary>
        public override int BindHwndToPort(IntPtr hWnd)
        {
            var port = GetFreePort();
            try
            {
                DhPlay.SetStreamOpenMode(port, StreamOpenModes.RealTime);
                DhPlay.OpenStream(port, IntPtr.Zero, 0, StreamBufferPoolSize);
                DhPlay.Play(port, hWnd);
            }
            catch
            {
                DhPlay.ReleasePort(port);
                throw;
            }
            return port;
        }

        public override void UnbindHwndFromPort(int nPort)
        {
            DhPlay.Stop(nPort);
            DhPlay.CloseStream(nPort);
            DhPlay.ReleasePort(nPort);
        }

        public override void InputData(int nPort, IntPtr buffer, uint nSize)
        {
            var data = new byte[nSize];
            Marshal.Copy(buffer, data, 0, (int)nSize);
            DhPlay.InputData(nPort, data, (int)nSize);
        }

        public override void RealPlayPause(int nPort, bool pause)
        {
            DhPlay.Pause(nPort, pause);
        }

        #endregion

        #region Local files

        public override int GetFreePort()
        {
            int port;
            DhPlay.GetFreePort(out port);
            return port;
        }

        public override void ReleasePort(int nPort)
        {
            DhPlay.ReleasePort(nPort);
        }

        public override void SetFileEndCallBack(int nPort, Delegate cbFileEnd)
        {
            DhPlay.SetFileEndCallBack(nPort, (FFileEndCallback)cbFileEnd);
        }

        public override void OpenFile(int nPort, string fileName)
        {
            DhPlay.OpenFile(nPort, fileName);
        }

        public override void CloseFile(int nPort)
        {
            DhPlay.CloseFile(nPort);
        }

        #endregion

        #region Records on the device

        /// <summary>
        /// All record files of the channel in the interval, of every record type.
        /// </summary>
        public override List<IMarshalNetRecordFileInfo> QueryRecordFiles(DeviceConnection deviceConnection, int channelId,
                                                                         DateTime timeStart, DateTime timeEnd)
        {
            var result = new List<IMarshalNetRecordFileInfo>();
            var findFileId = DhClient.FindFile(LoginId(deviceConnection), channelId, RecordFileTypes.ALL, IntPtr.Zero,
                                               timeStart, timeEnd);
            try
            {
                DhNetRecordFileInfo dhNetRecordFileInfo;
                while (DhClient.FindNextFile(findFileId, out dhNetRecordFileInfo))
                {
                    result.Add(Factory.CreateNetRecordFileInfo(dhNetRecordFileInfo));
                }
            }
            finally
            {
                DhClient.FindClose(findFileId);
            }
            return result;
        }

        /// <summary>
        /// The SDK names a record by its whole file description, so it is rebuilt from the record
        /// info the query returned.
        /// </summary>
        public override int PlaybackByRecordFile(DeviceConnection deviceConnection, Channel channel,
                                                 IMarshalNetRecordFileInfo netRecordFileInfo, IntPtr hWnd,
                                                 Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            return DhClient.PlayBackByRecordFileEx(LoginId(deviceConnection), ToDhNetRecordFileInfo(netRecordFileInfo), hWnd,
                                                   (FDownloadPosCallBack)cbDownloadPosCallBack,
                                                   (FRealDataCallBack)cbRealDataCallBack);
        }

        private DhNetRecordFileInfo ToDhNetRecordFileInfo(IMarshalNetRecordFileInfo netRecordFileInfo)
        {
            var dahuaRecord = (DahuaNetRecordFileInfo)netRecordFileInfo;
            // The record info holds the name as the SDK's bytes taken one for one as characters.
            var fileName = new byte[128];
            var nameBytes = dahuaRecord.RecordFileName.Select(c => (byte)c).ToArray();
            Array.Copy(nameBytes, fileName, Math.Min(nameBytes.Length, fileName.Length));
            return new DhNetRecordFileInfo
            {
                channelId = dahuaRecord.ChannelId,
                filename = fileName,
                size = dahuaRecord.Size,
                startTime = dahuaRecord.StartTime,
                endTime = dahuaRecord.EndTime,
                driveNo = dahuaRecord.DriveNo,
                startСluster = dahuaRecord.StartCluster,
                importantRecId = dahuaRecord.ImportantRecId,
                hint = dahuaRecord.Hint,
                streamType = dahuaRecord.StreamType,
            };
        }

        public override int PlayBackByTimeEx(DeviceConnection deviceConnection, int channelId, DateTime timeStart,
                                             DateTime timeEnd, IntPtr hWnd, Delegate cbDownloadPosCallBack = null,
                                             Delegate cbRealDataCallBack = null)
        {
            return DhClient.PlayBackByTimeEx(LoginId(deviceConnection), channelId, timeStart, timeEnd, hWnd,
                                             (FDownloadPosCallBack)cbDownloadPosCallBack,
                                             (FRealDataCallBack)cbRealDataCallBack);
        }

        public override void StopPlayBack(int playbackId)
        {
            DhClient.StopPlayBack(playbackId);
        }

        public override void SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte)
        {
            DhClient.SeekPlayBack(playbackId, offsetTime, offsetByte);
        }

        public override void PlayBackControlDirection(int playbackId, bool backwardPlayDirection)
        {
            DhClient.PlayBackControlDirection(playbackId, backwardPlayDirection);
        }

        public override void PausePlayBack(int playbackId, bool pausePlayback)
        {
            DhClient.PausePlayBack(playbackId, pausePlayback);
        }

        /// <summary>
        /// The SDK reports a refused speed change by throwing; reaching the return means it took.
        /// </summary>
        public override bool FastPlayBack(int playbackId)
        {
            DhClient.FastPlayBack(playbackId);
            return true;
        }

        public override bool SlowPlayBack(int playbackId)
        {
            DhClient.SlowPlayBack(playbackId);
            return true;
        }

        public override void NormalPlayBack(int playbackId)
        {
            DhClient.NormalPlayBack(playbackId);
        }

        public override void StepPlayBack(int playbackId, bool stop)
        {
            DhClient.StepPlayBack(playbackId, stop);
        }

        public override int DownloadByTime(DeviceConnection deviceConnection, int channelId, DateTime timeStart,
                                           DateTime timeEnd, string fileNameToSave, Delegate cbDownloadPosCallBack)
        {
            return DhClient.DownloadByTime(LoginId(deviceConnection), channelId, timeStart, timeEnd, fileNameToSave,
                                           (FTimeDownloadPosCallBack)cbDownloadPosCallBack);
        }

        #endregion
    }
}
