/*
 * Wraps a native Sunell client library behind the SdkImplementor contract as one process-wide
 * instance. Construction obtains a CMS handle, then starts the device online-status service and
 * the alarm center on it. The finalizer stops both services before releasing the handle, so every
 * CMS-level call here shares that one handle. Native callbacks are kept in fields so the delegates
 * stay reachable while the library may call them. Status changes are relayed through
 * DeviceStatusUpdate, and discovered devices go to the consumer passed to StartSearchDevices.
 * Per-device settings and live A/V calls use the NHandle of a SunellDeviceConnection, while Login
 * and Logout open and close a remote session by its returned id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using NLog;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Sunell;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    public sealed class SunellSdkImplementor : SdkImplementor
    {
        /// <summary>
        /// Set from CmsInit in the constructor and passed to every search, status and alarm call;
        /// the finalizer resets it to 0 after CmsUnInit.
        /// </summary>
        private int _cmsHandle;

        #region Search Devices

        /// <summary>
        /// Stored in a field, and also pinned in StartSearchDevices, so the delegate handed to the
        /// native searcher is not collected.
        /// </summary>
        private FSearchDevices _cbSearchDevices;
        /// <summary>
        /// Consumer called from SearchDevicesCb for each discovered device; every
        /// StartSearchDevices call replaces it and StopSearchDevices clears it.
        /// </summary>
        private Action<SearchDevicesEventArgs> _onNewDevice;

        #endregion

        #region Status Monitoring

        

        internal event EventHandler<SunellDeviceStatusEventArgs> DeviceStatusUpdate;

        private void OnDeviceStatusUpdate(SunellDeviceStatusEventArgs e)
        {
            // Copying to a local before the null check means a concurrent unsubscribe between the
            // check and the call cannot cause a null invocation.
            var handler = DeviceStatusUpdate;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Both status callbacks are held in fields while the online service runs, so the garbage
        /// collector cannot reclaim delegates the native side still calls;
        /// StopDeviceStatusesMonitoring clears them only after stopping the service.
        /// </summary>
        private FDeviceInfoCallBack _cbDeviceInfoCallBack;
        private FDeviceStateCallBack _cbDeviceStateCallBack;
        /// <summary>
        /// True when startup found only the loopback address; the online service was then never
        /// started, so StopDeviceStatusesMonitoring must not stop it.
        /// </summary>
        private bool _noActiveNetworkCard;


        /// <summary>
        /// Both callbacks are registered before DeviceOnlineServiceStart, so the service has its
        /// handlers when it begins listening on the local address.
        /// </summary>
        private void StartDeviceStatusesMonitoring()
        {
            string localIp = GetLocalIpAddress();
            // GetLocalIpAddress returns the first IPv4 address of the host, so a loopback result
            // is taken as no active network card and status monitoring is skipped.
            if (localIp == "127.0.0.1")
            {
                _noActiveNetworkCard = true;
                return;
            }

            _cbDeviceInfoCallBack = DeviceInfoCallBack;
            SunellClient.DeviceOnlineServiceSetDeviceInfoCallback(_cmsHandle, _cbDeviceInfoCallBack);
            _cbDeviceStateCallBack = DeviceStateCallBack;
            SunellClient.DeviceOnlineServiceSetDeviceStateCallback(_cmsHandle, _cbDeviceStateCallBack);
            SunellClient.DeviceOnlineServiceSetBroadcastListenAddr(_cmsHandle, localIp);
            SunellClient.DeviceOnlineServiceStart(_cmsHandle);
        }

        /// <summary>
        /// Turns the native state record into event args carrying host IP, port and an online flag
        /// that is true for any nonzero btOnlineState (1 gives online, 0 gives offline); returns 0
        /// to the library.
        /// </summary>
        private int DeviceStateCallBack(int cmsHandle, ref DeviceStateInfo deviceStateInfo, IntPtr dwUser)
        {
            OnDeviceStatusUpdate(new SunellDeviceStatusEventArgs(deviceStateInfo.stInetAddr.hostIP,
                deviceStateInfo.stInetAddr.port,
                deviceStateInfo.btOnlineState != 0));
            return 0;
        }

        /// <summary>
        /// Registered with the online service next to the state callback; it acknowledges device
        /// info with 0 and raises no event.
        /// </summary>
        private int DeviceInfoCallBack(int cmsHandle, ref DeviceBaseInfo deviceBaseInfo, IntPtr dwUser)
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// Teardown order: the alarm center is emptied and closed, then the online service is
        /// stopped, and only then is the CMS handle released, since both services were opened on
        /// that handle.
        /// </summary>
        ~SunellSdkImplementor()
        {
            StopDeviceAlarmMonitoring();
            StopDeviceStatusesMonitoring();
            SunellClient.CmsUnInit(_cmsHandle);
            _cmsHandle = 0;
        }

        private void StopDeviceAlarmMonitoring()
        {
            SunellClient.AlarmCenter2RemoveAll(_cmsHandle);
            SunellClient.AlarmCenter2Close(_cmsHandle);
        }

        private void StopDeviceStatusesMonitoring()
        {
            if (_noActiveNetworkCard) return;
            SunellClient.DeviceOnlineServiceStop(_cmsHandle);
            _cbDeviceStateCallBack = null;
            _cbDeviceInfoCallBack = null;
        }

        /// <summary>
        /// Private, so the only instance comes from Singleton&lt;SunellSdkImplementor&gt;.Instance;
        /// constructing it performs all the native setup.
        /// </summary>
        private SunellSdkImplementor()
        {
            CmsInit();
        }

        public static SunellSdkImplementor Instance
        {
            get { return Singleton<SunellSdkImplementor>.Instance; }
        }

        /// <summary>
        /// The handle must exist before either service is configured with it, so CmsInit runs
        /// first.
        /// </summary>
        private void CmsInit()
        {
            _cmsHandle = SunellClient.CmsInit();
            StartDeviceStatusesMonitoring();
            StartDeviceAlarmMonitoring();
        }

        private void StartDeviceAlarmMonitoring()
        {
            // Alarm notifications go to the callback owned by the SunellAlarmService instance,
            // which is set before the alarm center is opened.
            SunellClient.AlarmCenter2_setAlarmCallbackExV2(_cmsHandle, SunellAlarmService.Instance.CbAlarmCallback);
            SunellClient.AlarmCenter2Open(_cmsHandle);
        }

        /// <summary>
        /// IPs already added to the alarm center; SubscribeToAlarm uses it to add each IP at most
        /// once.
        /// </summary>
        private readonly List<string> _alarmDeviceList = new List<string>();

        

        #region Implementation of FDeviceInfoCallBack

        /// <summary>
        /// Starts receiving information about new devices
        /// </summary>
        public override void StartSearchDevices(Action<SearchDevicesEventArgs> onNewDevice, string localIp = null)
        {
            // First call only: sets the filter to all device types, sets the listen address and
            // registers the pinned callback pointer. Later calls only swap the consumer and
            // restart the searcher, so the localIp from the first call stays in effect.
            if (!_searchListnerIsSet)
            {
                _searchListnerIsSet = true;
                _cbSearchDevices = SearchDevicesCb;
                SunellClient.DeviceSearcherSetDeviceFilterFlag(_cmsHandle, (byte) EmDiscovDevSetSearchFlag.emAll);
                SunellClient.DeviceSearcherSetListenAddr(_cmsHandle, localIp);
                // The GCHandle keeps the delegate alive, so the pointer from
                // GetFunctionPointerForDelegate stays callable by the native searcher.
                _cbSearchDevicesGcHandle = GCHandle.Alloc(_cbSearchDevices);
                _cbSearchDevicesPtr = Marshal.GetFunctionPointerForDelegate(_cbSearchDevices);
                SunellClient.DeviceSearcherSetDeviceInfoCallback(_cmsHandle, _cbSearchDevicesPtr);
            }
            // Assigned before DeviceSearcherStart so SearchDevicesCb has a target as soon as
            // results arrive.
            _onNewDevice = onNewDevice;
            SunellClient.DeviceSearcherStart(_cmsHandle);
        }

        /// <summary>
        /// To stop the search of new devices
        /// </summary>
        public override void StopSearchDevices()
        {
            // The searcher is stopped before the consumer is cleared, because SearchDevicesCb
            // invokes _onNewDevice directly.
            SunellClient.DeviceSearcherStop(_cmsHandle);
            _onNewDevice = null;
        }
        #endregion

        #region Settings

        /// <summary>
        /// Reads system info through the connection's NHandle plus the device IP and port. The port
        /// is narrowed to ushort, so 65536 becomes 0. A connection that is not a
        /// SunellDeviceConnection makes the cast throw InvalidCastException.
        /// </summary>
        public DeviceSummaryParam GetDeviceSettings(DeviceConnection deviceConnection)
        {
            var deviceSummaryParam = new DeviceSummaryParam();
            var inetAddr = new InetAddr {hostIP = deviceConnection.CoupledDevice.IP, port = (ushort) deviceConnection.CoupledDevice.Port};
            SunellClient.GetSystemInfo(((SunellDeviceConnection) deviceConnection).NHandle, inetAddr, ref deviceSummaryParam);
            return deviceSummaryParam;
        }

        /// <summary>
        /// Each getter here follows one pattern: a new struct is filled by reference by the native
        /// call and returned as the call left it.
        /// </summary>
        public HostNetworkParam GetNetworkSettings(DeviceConnection deviceConnection)
        {
            var hostNetworkParam = new HostNetworkParam();
            SunellClient.GetHostNetwork(((SunellDeviceConnection) deviceConnection).NHandle, ref hostNetworkParam);
            return hostNetworkParam;
        }

        /// <summary>
        /// Setters pass the struct by value to the device addressed by the connection's NHandle.
        /// </summary>
        public void SetNetworkSettings(DeviceConnection deviceConnection, HostNetworkParam hostNetworkParam)
        {
            SunellClient.SetHostNetwork(((SunellDeviceConnection)deviceConnection).NHandle, hostNetworkParam);
        }

        public DevicePortParam GetDevicePortSettings(DeviceConnection deviceConnection)
        {
            var devicePortParam = new DevicePortParam();
            SunellClient.GetDevicePort(((SunellDeviceConnection)deviceConnection).NHandle, ref devicePortParam);
            return devicePortParam;
        }

        public void SetDevicePortSettings(DeviceConnection deviceConnection, DevicePortParam devicePortParam)
        {
            SunellClient.SetDevicePort(((SunellDeviceConnection)deviceConnection).NHandle, devicePortParam);
        }

        /// <summary>
        /// SunellStream caches this result and picks AvStreamParams by stream type.
        /// </summary>
        public AllAvStreamParam GetAllAvStreamParam(DeviceConnection deviceConnection)
        {
            AllAvStreamParam param = new AllAvStreamParam();
            SunellClient.GetAllAvStreamParam(((SunellDeviceConnection)deviceConnection).NHandle, ref param);
            return param;
        }

        #endregion

        public override List<string> GetChannelNames(DeviceConnection deviceConnection, int channelCount)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs under the static LockObject, so concurrent logins do not interleave init and open.
        /// The id from RemoteNvdInit is opened and returned; Logout closes it and then
        /// uninitializes it, in reverse order.
        /// </summary>
        public int Login(string ip, ushort port, string userName, string password)
        {
            int retVal;
            lock (LockObject)
            {
                retVal = SunellClient.RemoteNvdInit(ip, port, userName, password);
                SunellClient.RemoteSystemOpen(retVal);
            }
            return retVal;
        }

        public override void Logout(int loginId)
        {
            SunellClient.RemoteSystemClose(loginId);
            SunellClient.RemoteNvdUnInit(loginId);
        }

        public override int RealPlayStart(DeviceConnection deviceConnection, int channelNum, StreamTypes streamType)
        {
            throw new NotImplementedException();
        }

        public override void RealPlayPause(int nPort, bool pause)
        {
            throw new NotImplementedException();
        }

        public override int BindHwndToPort(IntPtr hWnd)
        {
            throw new NotImplementedException();
        }

        public override void UnbindHwndFromPort(int nPort)
        {
            throw new NotImplementedException();
        }

        public override void RealPlayStop(int playId)
        {
            throw new NotImplementedException();
        }

        public override void StartRecord(int playId, string fileName)
        {
            throw new NotImplementedException();
        }

        public override void StopRecord(int playId)
        {
            throw new NotImplementedException();
        }

        public override int GetFreePort()
        {
            throw new NotImplementedException();
        }

        public override void ReleasePort(int nPort)
        {
            throw new NotImplementedException();
        }

        public override void InputData(int nPort, IntPtr buffer, uint nSize)
        {
            throw new NotImplementedException();
        }

        public override void SetRealDataCallBack(int playId, Delegate cbRealDataCallBack)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets raw/H.264 format and the default stream id before RemoteCamera3Open. Audio starts
        /// only if the device reports audio ability, queried with its own IP, port and credentials.
        /// The frame callback is attached last; cbRealDataCallBack must be an FAvData, or the cast
        /// throws.
        /// </summary>
        public void SetRealDataCallBack(DeviceConnection connection, Delegate cbRealDataCallBack, uint streamId)
        {
            var castedConnection = (SunellDeviceConnection) connection;
            var nHandle = ((SunellDeviceConnection) connection).NHandle;
            SunellClient.RemoteCamera3SetStreamFormat(nHandle, SunellStreamFormat.RawOrH264Hsp);
            SunellClient.RemoteCamera3SetDefaultStreamId(nHandle, streamId);
            SunellClient.RemoteCamera3Open(nHandle, 1);
            if (SunellClient.GetAudioAbility(castedConnection.CoupledDevice.IP, (ushort)castedConnection.CoupledDevice.Port, castedConnection.CoupledDevice.UserName, castedConnection.CoupledDevice.Password))
                SunellClient.RemoteCamera3StartAudio(nHandle);
            SunellClient.RemoteCamera3SetAvDateCallback(nHandle, (FAvData)cbRealDataCallBack);
        }

        /// <summary>
        /// Reverses SetRealDataCallBack: the frame callback is detached first, then audio is
        /// stopped and the stream closed. SunellStream passes the connection's NHandle as playId.
        /// </summary>
        public void StopRealDataCallBack(int playId)
        {
           
            SunellClient.RemoteCamera3SetAvDateCallback(playId, null);
            SunellClient.RemoteCamera3StopAudio(playId);
            SunellClient.RemoteCamera3Close(playId);
        }


        public override void SetFileEndCallBack(int nPort, Delegate cbFileEnd)
        {
            throw new NotImplementedException();
        }

        public override void OpenFile(int nPort, string fileName)
        {
            throw new NotImplementedException();
        }

        public override void CloseFile(int nPort)
        {
            throw new NotImplementedException();
        }

        public override List<IMarshalNetRecordFileInfo> QueryRecordFiles(DeviceConnection deviceConnection,
            int channelId,
            DateTime timeStart, DateTime timeEnd)
        {
            // Returns an empty list for any channel and time range.
            return new List<IMarshalNetRecordFileInfo>();
        }

        public override int PlaybackByRecordFile(DeviceConnection deviceConnection,
            Channel channel, IMarshalNetRecordFileInfo netRecordFileInfo,
            IntPtr hWnd,
            Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            throw new NotImplementedException();
        }


        public override void StopPlayBack(int playbackId)
        {
            throw new NotImplementedException();
        }

        public override void SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte)
        {
            throw new NotImplementedException();
        }

        public override void PlayBackControlDirection(int playbackId, bool backwardPlayDirection)
        {
            throw new NotImplementedException();
        }

        public override void PausePlayBack(int playbackId, bool pausePlayback)
        {
            throw new NotImplementedException();
        }

        public override bool FastPlayBack(int playbackId)
        {
            throw new NotImplementedException();
        }

        public override bool SlowPlayBack(int playbackId)
        {
            throw new NotImplementedException();
        }

        public override void NormalPlayBack(int playbackId)
        {
            throw new NotImplementedException();
        }

        public override void StepPlayBack(int playbackId, bool stop)
        {
            throw new NotImplementedException();
        }

        public override int DownloadByTime(DeviceConnection deviceConnection,
            int channelId, DateTime timeStart, DateTime timeEnd,
            string fileNameToSave, Delegate cbDownloadPosCallBack)
        {
            throw new NotImplementedException();
        }


        public override int PlayBackByTimeEx(DeviceConnection deviceConnection,
            int channelId, DateTime timeStart, DateTime timeEnd,
            IntPtr hWnd, Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            throw new NotImplementedException();
        }

        public override void PtzMove(DeviceConnection deviceConnection,
            int channelId, PtzDirectionCommand ptzDirectionCommand, byte ptzSpeed, bool performStop)
        {
            throw new NotImplementedException();
        }

        public override void PtzFastGoTo(DeviceConnection deviceConnection,
            int channelId, int shiftX, int shiftY, int shiftZoom)
        {
            throw new NotImplementedException();
        }

        public override void PtzGoToPreset(DeviceConnection deviceConnection, int channelId, int presetNumber)
        {
            throw new NotImplementedException();
        }

        public override void PtzPerformTour(DeviceConnection deviceConnection,
            int channelId, int tourNumber, PtzTourAction ptzTourAction)
        {
            throw new NotImplementedException();
        }

        public override void PtzPerformLineScan(DeviceConnection deviceConnection, int channelId, bool performStop,
            uint speed = 4)
        {
            throw new NotImplementedException();
        }

        internal override VendorFactory Factory
        {
            get { return SunellFactory.Instance; }
        }

        internal override AlarmService AlarmService
        {
            get { return SunellAlarmService.Instance; }
        }


        #region SearchDevice Implementation

        /// <summary>
        /// Guards the one-time searcher setup in StartSearchDevices; the GCHandle and pointer below
        /// keep the search delegate reachable and callable from native code.
        /// </summary>
        private bool _searchListnerIsSet;
        private GCHandle _cbSearchDevicesGcHandle;
        private IntPtr _cbSearchDevicesPtr;

        /// <summary>
        /// Called by the native searcher for each found device. Maps local IP, control port, device
        /// type as text and device id into DeviceSearchInfo, with zeros and an empty string for the
        /// remaining fields. Passes the result to the current consumer and returns 0.
        /// </summary>
        public int SearchDevicesCb(int cmsHandle, NetVideoDeviceInfo netVideoDeviceInfo, IntPtr dwUser)
        {
            var deviceSearchInfo = new DeviceSearchInfo(Factory, 
                netVideoDeviceInfo.LocalIp,
                netVideoDeviceInfo.ControlPort, 
                netVideoDeviceInfo.DeviceType.ToString(),
                netVideoDeviceInfo.DeviceId,
                0,0,0,0,0,string.Empty);
            var handler = new SearchDevicesEventArgs(deviceSearchInfo);
            _onNewDevice(handler);
            return 0;
        }

        #endregion

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private bool _denySunellSearch;

        private static readonly object LockObject = new object();

        /// <summary>
        /// Resolves the host's own name through DNS and returns the first IPv4 address in the list,
        /// skipping IPv6 entries; if no IPv4 address is found, the initial value is returned.
        /// </summary>
        private string GetLocalIpAddress()
        {
            string localIp = "";
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIp = ip.ToString();
                    break;
                }
            }
            return localIp;
        }

        /// <summary>
        /// Adds each IP only once, so a repeated IP returns early even if its port or credentials
        /// differ. The IP is recorded, then the device is sent to the alarm center with IPv4
        /// family, port and credentials.
        /// </summary>
        public void SubscribeToAlarm(IDevice device)
        {
            if (_alarmDeviceList.Any(deviceIp => deviceIp == device.IP))
                return;

            _alarmDeviceList.Add(device.IP);
            var deviceParams = new DeviceInfoEx();
            deviceParams.InetAddr.hostIP = device.IP;
            deviceParams.InetAddr.port = (ushort) device.Port;
            deviceParams.InetAddr.ipProtoVer = IpProtoVersions.AF_INET;
            deviceParams.userId = device.UserName;
            deviceParams.password = device.Password;
            SunellClient.AlarmCenter2AddDeviceInfo(_cmsHandle, deviceParams);
        }

        public void UnSubscribeFromAlarm(IDevice device)
        {
            
        }
    }
}
