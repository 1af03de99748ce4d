/*
 * Adapts the XM SDK (XmClient) to the SdkImplementor base class, reached through
 * Singleton<XmSdkImplementor>.Instance behind a private constructor that registers a disconnect
 * callback and the alarm service's message callback. Methods that take a DeviceConnection cast it
 * to XmDeviceConnection and pass its LoginId to the matching XmClient call. Device search runs on
 * a background task that reads fixed-size records from a native buffer and reports each one
 * through a caller-supplied callback, checking for cancellation between steps. Configuration reads
 * go through the base GetStructure helper, record queries walk a native result buffer struct by
 * struct, and playback and download pass caller delegates, cast to the SDK's callback types, on to
 * the SDK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;
using LogManager = NLog.LogManager;
using MarshalStreamTypes = GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
{
    public sealed class XmSdkImplementor : SdkImplementor
    {
        /// <summary>
        /// Passed as the channel argument when a configuration covers the whole device rather than
        /// one channel, as in the channel-name and encode reads below.
        /// </summary>
        private const int INVALID_CHANNEL = -1;

        /// <summary>
        /// Keeps the delegate given to XmClient.Init referenced by this instance, so it is not
        /// garbage-collected while the SDK may still call it.
        /// </summary>
        private fDisConnect _fDisConnect;

        /// <summary>
        /// Gets the message from the exception that XmClient.GetExceptionFromErrorCode throws for
        /// the code. If no GarvolixVssSdkWrapperException is thrown, a fixed message is returned
        /// instead.
        /// </summary>
        public string GetLastErrorMessage(int errorCode)
        {
            try
            {
                XmClient.GetExceptionFromErrorCode(errorCode);
            }
            catch (GarvolixVssSdkWrapperException ex)
            {
                return ex.Message;
            }

            return "Ошибки отсутствуют";
        }

        /// <summary>
        /// Maps the search-result device type. Any value not listed, including an NVR value if one
        /// exists in this enum, becomes DeviceTypes.Other.
        /// </summary>
        public static DeviceTypes ConvertDeviceType(SdkDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                case SdkDeviceType.SDK_DEVICE_TYPE_IPC:
                    return DeviceTypes.Ipc;
                case SdkDeviceType.SDK_DEVICE_TYPE_HVR:
                    return DeviceTypes.HDvr;
                case SdkDeviceType.SDK_DEVICE_TYPE_NVS:
                    return DeviceTypes.Nvs;
                case SdkDeviceType.SDK_DEVICE_TYPE_DVR:
                    return DeviceTypes.Dvr;
                default:
                    return DeviceTypes.Other;
            }
        }

        /// <summary>
        /// Used for search results. All three IPC variants (plain, PoE, RTSP) map to Ipc, NVR maps
        /// to Nvr, and anything else maps to Other.
        /// </summary>
        private static DeviceTypes ConvertDeviceType(SdkDevType sdkDevType)
        {
            switch (sdkDevType)
            {
                case SdkDevType.SDK_DEV_TYPE_IPC:
                case SdkDevType.SDK_DEV_TYPE_POEIPC:
                case SdkDevType.SDK_DEV_TYPE_RTSPIPC:
                    return DeviceTypes.Ipc;
                case SdkDevType.SDK_DEV_TYPE_HVR:
                    return DeviceTypes.HDvr;
                case SdkDevType.SDK_DEV_TYPE_NVR:
                    return DeviceTypes.Nvr;
                case SdkDevType.SDK_DEV_TYPE_DVR:
                    return DeviceTypes.Dvr;
                default:
                    return DeviceTypes.Other;
            }
        }

        private XmSdkImplementor()
        {
            Init();
        }

        internal event EventHandler<XmDisconectEventArgs> DeviceDisconnect;

        private void OnDeviceDisconnect(XmDisconectEventArgs e)
        {
            var handler = DeviceDisconnect;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Adapts the SDK's disconnect signature to the DeviceDisconnect event. Raw arguments such
        /// as the IP StringBuilder and user pointer are passed through unchanged.
        /// </summary>
        private void DisConnectEvent(int loginId, StringBuilder dvrIp, int port, IntPtr user)
        {
            OnDeviceDisconnect(new XmDisconectEventArgs(loginId, dvrIp, port, user));
        }

        /// <summary>
        /// Called once from the constructor. Any disconnect raised by the SDK is relayed through
        /// DisConnectEvent to DeviceDisconnect subscribers, and device messages go to
        /// XmAlarmService's callback.
        /// </summary>
        private void Init()
        {
            _fDisConnect = DisConnectEvent;

            XmClient.Init(_fDisConnect);
            XmClient.SetDvrMessageCallBack(XmAlarmService.Instance.FMessCallBack);
        }

        public static XmSdkImplementor Instance { get { return Singleton<XmSdkImplementor>.Instance; } }

        internal override VendorFactory Factory
        {
            get { return XmFactory.Instance; }
        }

        internal override AlarmService AlarmService
        {
            get { return XmAlarmService.Instance; }
        }

        #region Search devices

        private Action<SearchDevicesEventArgs> _onNewDevice;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Returns at once. A new CancellationTokenSource replaces the previous one, so
        /// StopSearchDevices cancels only the latest search.
        /// </summary>
        public override void StartSearchDevices(Action<SearchDevicesEventArgs> onNewDevice, string localIp = null)
        {
            _onNewDevice = onNewDevice;
            _cancellationTokenSource = new CancellationTokenSource();

            Task.Factory.StartNew(() =>
            {
                StartSearchInternal(_cancellationTokenSource.Token);
            });
        }

        /// <summary>
        /// Cancellation is checked before the SDK search, after it returns and after each device is
        /// reported, but not while XmClient.SearchDevice itself runs. A cancellation surfaces as
        /// OperationCanceledException inside the task, and the finally block still frees the
        /// buffer.
        /// </summary>
        private void StartSearchInternal(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            int structCount = 1000;
            int structSize = Marshal.SizeOf(typeof(SdkConfigNetCommonV2));
            // Room for up to 1000 records. The SDK is told the buffer's total byte size.
            var intPtr = Marshal.AllocHGlobal(structSize * structCount);
            ZeroMemory(intPtr, structSize);

            try
            {
                int bytesReturned;

                XmClient.SearchDevice(intPtr, structCount*structSize, out bytesReturned);
                cancellationToken.ThrowIfCancellationRequested();

                // The SDK reports bytes rather than records. For example, with a 200-byte struct,
                // 600 bytes returned yields 3 devices. Any partial trailing record is dropped by
                // the integer division.
                int countItemsReturned = bytesReturned / structSize;
                var itemPtr = intPtr;
                for (int i = 0; i < countItemsReturned; i++)
                {
                    var item = (SdkConfigNetCommonV2)Marshal.PtrToStructure(itemPtr, typeof(SdkConfigNetCommonV2));
                    itemPtr = IntPtr.Add(itemPtr, structSize);

                    // Serial and MAC come back as fixed char arrays, so everything from the first
                    // NUL onward is cut off.
                    var searchDeviceInfo = new DeviceSearchInfo(Factory, item.HostIP.ToString(), item.TCPPort
                        , ConvertDeviceType(item.Device_Type).ToString()
                        , new string(item.sSn).Split('\0')[0], 0, 0, 0, 0, 0
                        , new string(item.sMac).Split('\0')[0]);
                    var e = new SearchDevicesEventArgs(searchDeviceInfo);
                    _onNewDevice(e);
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
        }

        public override void StopSearchDevices()
        {
            if (_cancellationTokenSource != null)
                _cancellationTokenSource.Cancel();
        }

        #endregion

        /// <summary>
        /// Reads the all-channel name configuration and trims each title at its first NUL. GetRange
        /// throws if channelCount is negative or larger than the number of titles in the structure.
        /// </summary>
        public override List<string> GetChannelNames(DeviceConnection deviceConnection, int channelCount)
        {
            SdkChannelNameConfigAll sdkChannelNameConfigAll = GetStructure<SdkChannelNameConfigAll>((ptr, structSize) =>
                   XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_CHANNEL_NAME, INVALID_CHANNEL, ptr, (uint)structSize));

            return sdkChannelNameConfigAll.channelTitle
                .Select(channelTitle =>
                    new string(channelTitle.str).Split('\0')[0])
                    .ToList().GetRange(0, channelCount);
        }

        /// <summary>
        /// Writes the whole channel-name structure back in one call, so every channel's title is
        /// sent, not just the changed ones.
        /// </summary>
        public void SetChannelName(DeviceConnection deviceConnection, SdkChannelNameConfigAll sdkChannelNameConfigAll)
        {
            SetStructure(sdkChannelNameConfigAll, (ptr, structSize) =>
                 XmClient.SetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_CHANNEL_NAME, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        /// <summary>
        /// Strings are wrapped in StringBuilders to match the SDK signature. The SDK's return value
        /// is returned as is, with its error code in the out parameter.
        /// </summary>
        public int Login(string ip, ushort port, string userName, string password, ref H264DvrDeviceInfo h264DvrDeviceInfo, out int error)
        {
            return XmClient.Login(new StringBuilder(ip), port, new StringBuilder(userName), new StringBuilder(password),
                                  ref h264DvrDeviceInfo, out error);
        }

        public override void Logout(int loginId)
        {
            XmClient.Logout(loginId);
        }

        public SdkEncodeStaticParamAll GetEncodeStaticParam(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkEncodeStaticParamAll>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_ENCODE_STATICPARAM, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        /// <summary>
        /// Unlike the other configuration reads here, this one and the ability read below pass
        /// channel 0 rather than INVALID_CHANNEL.
        /// </summary>
        public SdkConfigNormal GetNormalConfig(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkConfigNormal>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_SYSNORMAL, 0, ptr, (uint)structSize));
        }

        public SdkSystemFunction GetConfigAbilitySysFunctions(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkSystemFunction>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_ABILITY_SYSFUNC, 0, ptr, (uint)structSize));
        }

        public SdkEncodeConfigAll GetEncodeConfig(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkEncodeConfigAll>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_SYSENCODE, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        public SdkEncodeConfigAllSimpliify GetEncodeSimpliifyConfig(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkEncodeConfigAllSimpliify>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_SYSENCODE_SIMPLIIFY, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        public SdkVideoChannelManage GetVideoChannelConfig(DeviceConnection deviceConnection)
        {
            return GetStructure<SdkVideoChannelManage>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_CHNMODE, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        public ConfigEncodeAbility GetEncodeAbility(DeviceConnection deviceConnection)
        {
            return GetStructure<ConfigEncodeAbility>((ptr, structSize) =>
                XmClient.GetDevConfig(((XmDeviceConnection)deviceConnection).LoginId, SdkConfigType.E_SDK_CONFIG_ABILTY_ENCODE, INVALID_CHANNEL, ptr, (uint)structSize));
        }

        /// <summary>
        /// Throws InvalidCastException if the delegate is not an fRealDataCallBack.
        /// </summary>
        public override void SetRealDataCallBack(int playId, Delegate cbRealDataCallBack)
        {
            XmClient.SetRealDataCallBack(playId, (fRealDataCallBack) cbRealDataCallBack, 0);
        }

        public void DelRealDataCallBack(int playId, fRealDataCallBack cbRealDataCallBack)
        {
            XmClient.DelRealDataCallBack(playId, cbRealDataCallBack, 0);
        }

        /// <summary>
        /// Only ExtraStream1 selects stream 1. Every other stream type, including unknown ones,
        /// falls back to the main stream 0. No window handle is given.
        /// </summary>
        public override int RealPlayStart(DeviceConnection deviceConnection, int channelNum, StreamTypes streamType)
        {
            var clientinfo = new H264DvrClientinfo { hWnd = IntPtr.Zero, nChannel = channelNum };

            switch (streamType)
            {
                case StreamTypes.MainStream:
                    clientinfo.nStream = 0;
                    break;
                case StreamTypes.ExtraStream1:
                    clientinfo.nStream = 1;
                    break;
                default:
                    clientinfo.nStream = 0;
                    break;
            }

            return XmClient.RealPlay(((XmDeviceConnection)deviceConnection).LoginId, ref clientinfo);
        }

        public override void RealPlayStop(int playId)
        {
            XmClient.StopRealPlay(playId, IntPtr.Zero);
        }

        #region PlayBack

        /// <summary>
        /// Runs one FindFile per event type in the list, reusing the same native buffer and search
        /// struct. Each query's results are read out before the next query overwrites them, and
        /// each result is tagged with the event type it was searched under. Up to 1000 records per
        /// type are read; a zero or negative count adds nothing.
        /// </summary>
        public override List<IMarshalNetRecordFileInfo> QueryRecordFiles(DeviceConnection deviceConnection, int channelId, DateTime timeStart, DateTime timeEnd)
        {
            var netRecordFileInfoList = new List<IMarshalNetRecordFileInfo>();

            int count = 1000;
            int structSize = Marshal.SizeOf(typeof(H264DvrFileData));
            var findinfo = new H264DvrFindinfo();
            IntPtr outputBufferPtr = Marshal.AllocHGlobal(structSize * count);

            var excludeTypeList = new List<MarshalRecordEventType>
            {
                MarshalRecordEventType.Ordinary,//3
                MarshalRecordEventType.ManualRecord,//4
                MarshalRecordEventType.Alarm,//1
                MarshalRecordEventType.MoveDetection,//2
            };

            findinfo.nChannelN0 = channelId;
            findinfo.startTime = (H264DvrTime)timeStart;
            findinfo.endTime = (H264DvrTime)timeEnd;

            try
            {
                foreach (var excludeType in excludeTypeList)
                {
                    int countItemsReturned = 0;
                    switch (excludeType)
                    {
                        case MarshalRecordEventType.Ordinary:
                            findinfo.nFileType = SdkFileType.FILE_TYPE_TIMING;
                            break;
                        case MarshalRecordEventType.ManualRecord:
                            findinfo.nFileType = SdkFileType.FILE_TYPE_MANUAL;
                            break;
                        case MarshalRecordEventType.Alarm:
                            findinfo.nFileType = SdkFileType.FILE_TYPE_ALARM;
                            break;
                        case MarshalRecordEventType.MoveDetection:
                            findinfo.nFileType = SdkFileType.FILE_TYPE_MOTION;
                            break;
                        // Reached only if a type is added to the list without its own case.
                        default:
                            findinfo.nFileType = SdkFileType.FILE_TYPE_ALL;
                            break;
                    }

                    countItemsReturned = XmClient.FindFile(((XmDeviceConnection)deviceConnection).LoginId, ref findinfo, outputBufferPtr, count);

                    var itemPtr = outputBufferPtr;
                    for (int i = 0; i < countItemsReturned; i++)
                    {
                        var item = (H264DvrFileData) Marshal.PtrToStructure(itemPtr, typeof (H264DvrFileData));

                        itemPtr = IntPtr.Add(itemPtr, structSize);

                        netRecordFileInfoList.Add(Factory.CreateNetRecordFileInfo(item, excludeType));
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(outputBufferPtr);
            }

            return netRecordFileInfoList;
        }

        /// <summary>
        /// Rebuilds the SDK file descriptor from the record info. A non-XmNetRecordFileInfo record,
        /// or delegates of the wrong SDK callback types, cause InvalidCastException. Any stream
        /// other than MainStream is sent as 1.
        /// </summary>
        public override int PlaybackByRecordFile(DeviceConnection deviceConnection, Channel channel, IMarshalNetRecordFileInfo netRecordFileInfo, IntPtr hWnd, Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            var downloadbyfileinfo = new H264DvrFileData
            {
                hWnd = hWnd,
                ch = channel.ChannelNumber,
                stBeginTime = (SdkSystemTime)netRecordFileInfo.StartTime,
                stEndTime = (SdkSystemTime)netRecordFileInfo.EndTime,
                StreamType = ((XmNetRecordFileInfo)netRecordFileInfo).Stream == MarshalStreamTypes.MainStream ? 0 : 1,
                sFileName = netRecordFileInfo.RecordFileName.ToCharArray(),
                size = (int)netRecordFileInfo.Size,
            };

            return XmClient.PlayBackByNameV2(((XmDeviceConnection) deviceConnection).LoginId, ref downloadbyfileinfo, (fDownLoadPosCallBack) cbDownloadPosCallBack, (fRealDataCallBack_V2) cbRealDataCallBack, 0);
        }

        /// <summary>
        /// Plays back by time range rather than by file. The final argument is the fixed value 1,
        /// where PlaybackByRecordFile passes 0.
        /// </summary>
        public override int PlayBackByTimeEx(DeviceConnection deviceConnection, int channelId, DateTime timeStart, DateTime timeEnd, IntPtr hWnd, Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            var findByTime = new H264DvrFindinfo
            {
                nChannelN0 = channelId,
                hWnd = hWnd,
                startTime = (H264DvrTime)timeStart,
                endTime = (H264DvrTime)timeEnd,
            };

            const int stream = 1;

            return XmClient.PlayBackByTimeV2(((XmDeviceConnection)deviceConnection).LoginId, ref findByTime
                , (fDownLoadPosCallBack) cbDownloadPosCallBack
                , (fRealDataCallBack_V2) cbRealDataCallBack, stream);
        }

        public override void StopPlayBack(int playbackId)
        {
            XmClient.StopPlayBack(playbackId);
        }

        /// <summary>
        /// Seeks by time only. offsetTime is cast to int, so values above int.MaxValue wrap to
        /// negative numbers.
        /// </summary>
        public override void SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte)
        {
            XmClient.PlayBackControl(playbackId, SdkPlayBackAction.PlayBackAction_SET_TIME, (int)offsetTime);
        }

        public override void PausePlayBack(int playbackId, bool pausePlayback)
        {
            if (pausePlayback)
                XmClient.PlayBackControl(playbackId, SdkPlayBackAction.PlayBackAction_PAUSE, 0);
            else
                XmClient.PlayBackControl(playbackId, SdkPlayBackAction.PlayBackAction_RESUME, 0);
        }

        /// <summary>
        /// Fast and slow playback both send the NET_FAST_2X value. Any exception from the SDK is
        /// swallowed and reported as false.
        /// </summary>
        public override Boolean FastPlayBack(int playbackId)
        {
            try
            {
                XmClient.PlayBackControl(playbackId, SdkPlayBackAction.PlayBackAction_FAST1, (int) SdkFastPlayRange.NET_FAST_2X);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Boolean SlowPlayBack(int playbackId)
        {
            try
            {
                XmClient.PlayBackControl(playbackId, SdkPlayBackAction.PlayBackAction_SLOW1, (int) SdkFastPlayRange.NET_FAST_2X);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Download

        /// <summary>
        /// Downloads every transfer type (TRANSCOM_ALL) for the time range into fileNameToSave and
        /// returns the SDK's handle. Progress goes to the delegate, which must be an
        /// fDownLoadPosCallBack.
        /// </summary>
        public override int DownloadByTime(DeviceConnection deviceConnection, int channelId, DateTime timeStart, DateTime timeEnd, string fileNameToSave, Delegate cbDownloadPosCallBack)
        {
            var findByTime = new H264DvrFindinfo
            {
                nChannelN0 = channelId,
                startTime = (H264DvrTime)timeStart,
                endTime = (H264DvrTime)timeEnd,
            };
            return XmClient.GetFileByTimeV2(((XmDeviceConnection) deviceConnection).LoginId, ref findByTime, new StringBuilder(fileNameToSave), false, (fDownLoadPosCallBack) cbDownloadPosCallBack, (int) SdkTransComType.TRANSCOM_ALL, null);
        }

        /// <summary>
        /// Builds the same file descriptor as PlaybackByRecordFile, but without a window handle,
        /// and saves the file under fileNameToSave.
        /// </summary>
        public int DownloadByFileName(DeviceConnection deviceConnection, Channel channel, IMarshalNetRecordFileInfo netRecordFileInfo, string fileNameToSave, fDownLoadPosCallBack downLoadPosCallBack)
        {
            var downloadbyfileinfo = new H264DvrFileData
            {
                ch = channel.ChannelNumber,
                stBeginTime = (SdkSystemTime)netRecordFileInfo.StartTime,
                stEndTime = (SdkSystemTime)netRecordFileInfo.EndTime,
                StreamType = ((XmNetRecordFileInfo)netRecordFileInfo).Stream == MarshalStreamTypes.MainStream ? 0 : 1,
                sFileName = netRecordFileInfo.RecordFileName.ToCharArray(),
                size = (int)netRecordFileInfo.Size,
            };

            return XmClient.GetFileByNameV2(((XmDeviceConnection) deviceConnection).LoginId, ref downloadbyfileinfo, new StringBuilder(fileNameToSave), downLoadPosCallBack, (int) SdkTransComType.TRANSCOM_ALL);
        }

        public int GetDownloadPosition(int downloadHandle)
        {
            return XmClient.GetDownloadPos(downloadHandle);
        }

        /// <summary>
        /// Issues the stop on a new thread and returns without waiting, so the download may still
        /// be stopping when the caller continues.
        /// </summary>
        public void StopDownload(int downloadId)
        {
            new Thread(() => XmClient.StopGetFile(downloadId)).Start();
        }

        #endregion

        #region Alarm

        /// <summary>
        /// Opens the device's alarm channel for this login. StopListenAlarmChannel closes it with
        /// the same LoginId.
        /// </summary>
        public void StartListenAlarmChannel(DeviceConnection deviceConnection)
        {
            XmClient.SetupAlarmChannel(((XmDeviceConnection) deviceConnection).LoginId);
        }

        public void StopListenAlarmChannel(DeviceConnection deviceConnection)
        {
            XmClient.CloseAlarmChannel(((XmDeviceConnection) deviceConnection).LoginId);
        }

        #endregion
    }
}
