/*
 * Wraps the Hik client SDK for the device-oriented layer as a process-wide singleton. Creating it
 * initialises the SDK and registers the message and exception callbacks, and the finalizer calls
 * Cleanup. Most device, streaming, archive and PTZ methods cast the DeviceConnection to
 * HikDeviceConnection and pass its login id to HikClient, so they need a Hik connection with an
 * active login. Configuration getters and setters go through the base GetStructure and
 * SetStructure helpers, each with a lambda that issues the matching config command. Device
 * discovery runs through SadpClient, and each device found reaches the caller as a
 * SearchDevicesEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using NLog;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.Hik.Sadp;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    /// <summary>
    /// Класс, обслуживающий фабрику Hik-сущностей, 
    /// реализовывающий общие для Hik-сущностей функции.
    /// </summary>
    public sealed class HikSdkImplementor : SdkImplementor
    {
        /// <summary>
        /// Channel argument for device-wide config commands; some calls pass a literal -1 instead.
        /// </summary>
        private const int InvalidChannel = -1;

        /// <summary>
        /// Holding the search callback in a field keeps the delegate reachable while SadpClient may
        /// call it. StopSearchDevices releases it.
        /// </summary>
        private FDeviceSearch _cbDeviceSearch;
        private Action<SearchDevicesEventArgs> _onNewDevice;
        /// <summary>
        /// Kept for the life of the singleton, so the exception callback registered in Init stays
        /// reachable.
        /// </summary>
        private FExceptionCallBack _cbExceptionCallBack;

        /// <summary>
        /// True only after SadpClient.Start returned without throwing. StopSearchDevices checks it
        /// to skip stopping a search that never started.
        /// </summary>
        private bool _isSadpClientExecuted;

        #region Singleton

        private HikSdkImplementor()
        {
            // The constructor is private and reached only through Singleton, so Init runs once,
            // when the single instance is created.
            Init();
        }

        /// <summary>
        /// Возвращает единственный экземпляр класса HikSdkImplementor.
        /// </summary>
        public static HikSdkImplementor Instance
        {
            get { return Singleton<HikSdkImplementor>.Instance; }
        }

        #endregion

        #region Events

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "MessageBox")]
        static extern void MessageBox(IntPtr hWnd, String text, String caption, uint type);

        /// <summary>
        /// Starts with an empty handler, so OnDeviceException can invoke it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        internal event EventHandler<HikDeviceExceptionEventArgs> DeviceException = delegate { };

        #endregion

        #region Properties

        /// <summary>
        /// ISO-8859-5 is a single-byte Cyrillic code page, exposed through the CurrentEncoding
        /// override.
        /// </summary>
        readonly System.Text.Encoding _currentEncoding = System.Text.Encoding.GetEncoding("iso-8859-5");
        internal override System.Text.Encoding CurrentEncoding
        {
            get { return _currentEncoding; }
        }

        #endregion

        #region Methods

        private void OnDeviceException(HikDeviceExceptionEventArgs e)
        {
            DeviceException(this, e);
        }

        private void Init()
        {
            HikClient.Init();
            HikClient.SetConnectTime(3000, 0);

            // The delegate goes into the field before registration, so HikClient receives the
            // instance the field keeps alive.
            _cbExceptionCallBack = ExceptionCallBack;
            HikClient.SetDVRMessageCallBack_V30(HikAlarmService.Instance.CbMessageCallBack);
            HikClient.SetExceptionCallBack_V30(_cbExceptionCallBack);
        }

        private void ExceptionCallBack(HikExceptionMessageTypes messageType, int userId, int handle, IntPtr pUser)
        {
            // Forwards each SDK exception notification, with the user id and handle the SDK
            // reported, to DeviceException subscribers. The subscribers run synchronously inside
            // the callback.
            OnDeviceException(new HikDeviceExceptionEventArgs(messageType, userId, handle));
        }

        ~HikSdkImplementor()
        {
            // Cleanup runs only when the garbage collector finalizes the singleton.
            HikClient.Cleanup();
        }

        #endregion

        public override void StopSearchDevices()
        {
            // Calling this before a successful Start, or a second time, returns here without
            // touching SadpClient.
            if (!_isSadpClientExecuted)
            {
                return;
            }

            // The flag is cleared before Stop, so if Stop throws, a later call will not try to
            // stop again.
            _isSadpClientExecuted = false;

            SadpClient.Stop();
            // Dropping both references after Stop lets the caller's handler and the callback
            // delegate be collected.
            _onNewDevice = null;
            _cbDeviceSearch = null;
        }

        #region Login

        public int Login(string ip, ushort port, string userName, string password, out DeviceInfoV30 deviceInfo)
        {
            // A fresh DeviceInfoV30 is handed to HikClient.Login to receive the device details;
            // the login id it returns is passed straight back.
            deviceInfo = new DeviceInfoV30();
            var loginId = HikClient.Login(ip, port, userName, password, deviceInfo);
            return loginId;
        }

        public override void Logout(int loginId)
        {
            HikClient.Logout(loginId);
        }

        #endregion

        #region Device

        public NetDvrCompressionCfgV30 GetChannelCompressionSettings(DeviceConnection deviceConnection, int channelNumber)
        {
            // GetStructure supplies the buffer pointer and its size; the lambda adds the login id,
            // the command and the channel number.
            return GetStructure<NetDvrCompressionCfgV30>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetCompressCfgV30, channelNumber, ptr, (uint)structSize));
        }

        public NetDvrDeviceCfgV40 GetDeviceSettings(DeviceConnection deviceConnection)
        {
            return GetStructure<NetDvrDeviceCfgV40>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetDeviceCfgV40, -1, ptr, (uint)structSize));
        }

        public void SetDeviceSettings(DeviceConnection deviceConnection, NetDvrDeviceCfgV40 netDvrDeviceCfgV40)
        {
            SetStructure(netDvrDeviceCfgV40, (ptr, structSize) => HikClient.SetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.SetDeviceCfgV40, InvalidChannel, ptr, (uint)structSize));
        }


        public NetDvrNetCfgV30 GetNetworkSettings(DeviceConnection deviceConnection)
        {
            return GetStructure<NetDvrNetCfgV30>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetNetCfgV30, InvalidChannel, ptr, (uint)structSize));
        }

        public void SetNetworkSettings(DeviceConnection deviceConnection, NetDvrNetCfgV30 netDvrNetCfgV30)
        {
            SetStructure(netDvrNetCfgV30, (ptr, structSize) => HikClient.SetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.SetNetCfgV30, InvalidChannel, ptr, (uint)structSize));
        }


        public NetDvrRtspCfg GetRtspSettings(DeviceConnection deviceConnection)
        {
            // RTSP settings use dedicated HikClient calls rather than the GetStructure path.
            return HikClient.GetRtspConfig(((HikDeviceConnection)deviceConnection).LoginId);
        }

        public void SetRtspSettings(DeviceConnection deviceConnection, NetDvrRtspCfg netDvrRtspCfg)
        {
            HikClient.SetRtspConfig(((HikDeviceConnection)deviceConnection).LoginId, netDvrRtspCfg);
        }


        public NetDvrPiccfgV30 GetChannelSettings(DeviceConnection deviceConnection, int channelNumber)
        {
            return GetStructure<NetDvrPiccfgV30>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetPicCfg, channelNumber, ptr, (uint)structSize));
        }


        public NetDvrIpParaCfgV40 GetChannelsAccessibility(DeviceConnection deviceConnection)
        {
            // Unlike the other getters, this passes 1 as the channel argument.
            return GetStructure<NetDvrIpParaCfgV40>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetIpParaCfgV40, 1, ptr, (uint)structSize));
        }


        #endregion

        #region Streaming

        public int RealPlayStart(DeviceConnection deviceConnection, int channelNum, StreamTypes streamType, FRealDataCallBack cbRealDataCallBack)
        {
            // Only MainStream maps to link mode 0; every other stream type sends int.MinValue.
            var netDvrClientInfo = new NetDvrClientInfo
            {
                hPlayWnd = IntPtr.Zero,
                lChannel = channelNum,
                lLinkMode = streamType == StreamTypes.MainStream ? 0 : int.MinValue,
                sMultiCastIP = string.Empty
            };

            return HikClient.RealPlayV30(((HikDeviceConnection)deviceConnection).LoginId, ref netDvrClientInfo,
                                         cbRealDataCallBack, IntPtr.Zero, 1);
        }

        public override void RealPlayStop(int playId)
        {
            HikClient.StopRealPlay(playId);
        }

        #endregion

        #region Archiving

        public override List<IMarshalNetRecordFileInfo> QueryRecordFiles(DeviceConnection deviceConnection, int channelId,
            DateTime timeStart,
            DateTime timeEnd)
        {
            // The list is returned even when the search fails. It then holds whatever was
            // collected before the failure, possibly nothing.
            var result = new List<IMarshalNetRecordFileInfo>();

            // Any exception is caught below and discarded, including one from FindFile_V30 before
            // a search handle exists.
            try
            {
                // Each DateTime part is copied as uint, with no time-zone conversion and
                // milliseconds dropped: 14:30:15.750 becomes hour 14, minute 30, second 15.
                var dvrFileCond = new NetDvrFileCond
                {
                    lChannel = channelId,
                    dwFileType = 255U,
                    dwIsLocked = 255U,
                    struStartTime = new NetDvrTime
                    {
                        dwYear = (uint)timeStart.Year,
                        dwMonth = (uint)timeStart.Month,
                        dwDay = (uint)timeStart.Day,
                        dwHour = (uint)timeStart.Hour,
                        dwMinute = (uint)timeStart.Minute,
                        dwSecond = (uint)timeStart.Second
                    },
                    struStopTime = new NetDvrTime
                    {
                        dwYear = (uint)timeEnd.Year,
                        dwMonth = (uint)timeEnd.Month,
                        dwDay = (uint)timeEnd.Day,
                        dwHour = (uint)timeEnd.Hour,
                        dwMinute = (uint)timeEnd.Minute,
                        dwSecond = (uint)timeEnd.Second
                    }
                };

                var findFileId = HikClient.FindFile_V30(((HikDeviceConnection)deviceConnection).LoginId, dvrFileCond);

                try
                {
                    // Each pass fetches one result. SUCCESS and ISFINDING keep the loop going, and
                    // any other result ends it.
                    var isProcessStillAlive = true;
                    while (isProcessStillAlive)
                    {
                        var fatStruct = new NetDvrFindDataV30();
                        var findResult = HikClient.FindNextFile_V30(findFileId, ref fatStruct);

                        switch (findResult)
                        {
                            case FindNextFileResult.NET_DVR_FILE_SUCCESS:
                            case FindNextFileResult.NET_DVR_ISFINDING:
                                // Entries whose start or stop year is zero are skipped rather than
                                // turned into record info.
                                if (fatStruct.struStartTime.dwYear != 0 && fatStruct.struStopTime.dwYear != 0)
                                {
                                    // The struct is boxed to object here and unboxed again by
                                    // HikFactory.CreateNetRecordFileInfo.
                                    result.Add(Factory.CreateNetRecordFileInfo(fatStruct));
                                }

                                break;
                            default:
                                isProcessStillAlive = false;
                                break;
                        }
                    }
                }
                finally
                {
                    // Closing in finally releases the search handle even when FindNextFile or the
                    // factory call throws.
                    HikClient.FindClose_V30(findFileId);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        public override int PlayBackByTimeEx(DeviceConnection deviceConnection, int channelId, DateTime timeStart,
            DateTime timeEnd, IntPtr hWnd, Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            // The nested initializer sets dwChannel on the existing struIdInfo member rather than
            // replacing it. The times are copied part by part, as in QueryRecordFiles.
            var netDvrVodPara = new NetDvrVodPara
            {
                struIdInfo =
                {
                    dwChannel = (uint)channelId
                },
                struBeginTime = new NetDvrTime
                {
                    dwYear = (uint)timeStart.Year,
                    dwMonth = (uint)timeStart.Month,
                    dwDay = (uint)timeStart.Day,
                    dwHour = (uint)timeStart.Hour,
                    dwMinute = (uint)timeStart.Minute,
                    dwSecond = (uint)timeStart.Second
                },
                struEndTime = new NetDvrTime
                {
                    dwYear = (uint)timeEnd.Year,
                    dwMonth = (uint)timeEnd.Month,
                    dwDay = (uint)timeEnd.Day,
                    dwHour = (uint)timeEnd.Hour,
                    dwMinute = (uint)timeEnd.Minute,
                    dwSecond = (uint)timeEnd.Second
                },
                hWnd = hWnd
            };

            // Both size fields are filled after the initializer from Marshal.SizeOf, so the SDK
            // receives the marshalled sizes of the two structs.
            netDvrVodPara.struIdInfo.dwSize = (uint)Marshal.SizeOf(typeof(NetDvrStreamInfo));
            netDvrVodPara.dwSize = (uint)Marshal.SizeOf(typeof(NetDvrVodPara));

            return HikClient.PlayBackByTime_V40(((HikDeviceConnection)deviceConnection).LoginId, netDvrVodPara);
        }

        #endregion

        #region Ptz

        public override void PtzMove(DeviceConnection deviceConnection, int channelId,
                                     PtzDirectionCommand ptzDirectionCommand, byte ptzSpeed, bool performStop)
        {
            HikPtzCommand hikPtzCommand;

            // Directions without a Hik equivalent fall to default and return without any device
            // call.
            switch (ptzDirectionCommand)
            {
                case PtzDirectionCommand.Up:
                    hikPtzCommand = HikPtzCommand.TILT_UP;
                    break;
                case PtzDirectionCommand.Down:
                    hikPtzCommand = HikPtzCommand.TILT_DOWN;
                    break;
                case PtzDirectionCommand.Left:
                    hikPtzCommand = HikPtzCommand.PAN_LEFT;
                    break;
                case PtzDirectionCommand.Right:
                    hikPtzCommand = HikPtzCommand.PAN_RIGHT;
                    break;
                case PtzDirectionCommand.LeftUp:
                    hikPtzCommand = HikPtzCommand.UP_LEFT;
                    break;
                case PtzDirectionCommand.RightUp:
                    hikPtzCommand = HikPtzCommand.UP_RIGHT;
                    break;
                case PtzDirectionCommand.LeftDown:
                    hikPtzCommand = HikPtzCommand.DOWN_LEFT;
                    break;
                case PtzDirectionCommand.RightDown:
                    hikPtzCommand = HikPtzCommand.DOWN_RIGHT;
                    break;
                case PtzDirectionCommand.ZoomInc:
                    hikPtzCommand = HikPtzCommand.ZOOM_IN;
                    break;
                case PtzDirectionCommand.ZoomDec:
                    hikPtzCommand = HikPtzCommand.ZOOM_OUT;
                    break;
                case PtzDirectionCommand.AppertureInc:
                    hikPtzCommand = HikPtzCommand.IRIS_OPEN;
                    break;
                case PtzDirectionCommand.AppertureDec:
                    hikPtzCommand = HikPtzCommand.IRIS_CLOSE;
                    break;
                case PtzDirectionCommand.FocusInc:
                    hikPtzCommand = HikPtzCommand.FOCUS_FAR;
                    break;
                case PtzDirectionCommand.FocusDec:
                    hikPtzCommand = HikPtzCommand.FOCUS_NEAR;
                    break;
                default:
                    return;
            }

            try
            {
                // performStop and ptzSpeed are forwarded as given. Failures are only logged,
                // unlike tour and line scan, which rethrow.
                HikClient.PtzControlWithSpeed_Other(((HikDeviceConnection)deviceConnection).LoginId, channelId, hikPtzCommand, performStop, ptzSpeed);
            }
            catch (Exception ex)
            {
                Logger.Error("method: {0}; message: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public override void PtzGoToPreset(DeviceConnection deviceConnection, int channelId, int presetNumber)
        {
            try
            {
                // In an unchecked context a negative presetNumber wraps when cast to uint. Errors
                // are logged and not rethrown.
                HikClient.PtzPreset_Other(((HikDeviceConnection)deviceConnection).LoginId, channelId, HikPtzCommand.GOTO_PRESET, (uint)presetNumber);
            }
            catch (Exception ex)
            {
                Logger.Error("method: {0}; message: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public override void PtzPerformTour(DeviceConnection deviceConnection, int channelId, int tourNumber,
                                            PtzTourAction ptzTourAction)
        {
            HikPtzCommand hikPtzCommand;

            switch (ptzTourAction)
            {
                // Start and Auto both map to RUN_SEQ; any other action returns without a device
                // call.
                case PtzTourAction.Start:
                case PtzTourAction.Auto:
                    hikPtzCommand = HikPtzCommand.RUN_SEQ;
                    break;
                case PtzTourAction.Stop:
                    hikPtzCommand = HikPtzCommand.STOP_SEQ;
                    break;
                default:
                    return;
            }

            try
            {
                // tourNumber is narrowed to byte, so in an unchecked context 257 becomes 1. Errors
                // are logged and then rethrown.
                HikClient.PtzCruise_Other(((HikDeviceConnection)deviceConnection).LoginId, channelId, hikPtzCommand,
                    (byte)tourNumber, 0, 0);
            }
            catch (Exception ex)
            {
                Logger.Error("method: {0}; message: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public override void PtzPerformLineScan(DeviceConnection deviceConnection, int channelId, bool performStop,
            uint speed = 4U)
        {
            try
            {
                // Sends PAN_AUTO at the given speed, 4 by default, and forwards performStop.
                // Errors are logged and then rethrown.
                HikClient.PtzControlWithSpeed_Other(((HikDeviceConnection)deviceConnection).LoginId, channelId,
                    HikPtzCommand.PAN_AUTO, performStop, (int)speed);
            }
            catch (Exception ex)
            {
                Logger.Error("method: {0}; message: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Shared by the PTZ methods for error logging.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();



        /// <summary>
        /// Factory and AlarmService return the Hik singletons, which links this implementor to
        /// HikFactory and HikAlarmService.
        /// </summary>
        internal override VendorFactory Factory
        {
            get { return HikFactory.Instance; }
        }

        internal override AlarmService AlarmService
        {
            get { return HikAlarmService.Instance; }
        }

        public override void StartSearchDevices(Action<SearchDevicesEventArgs> onNewDevice, string localIp = null)
        {
            // Both are stored before Start, so SearchDevicesCb can reach the caller's handler as
            // soon as results arrive.
            _cbDeviceSearch = SearchDevicesCb;
            _onNewDevice = onNewDevice;

            try
            {
                SadpClient.Start(_cbDeviceSearch);
                _isSadpClientExecuted = true;
            }
            catch (Exception)
            {
                // A failing Start is not rethrown and _isSadpClientExecuted stays false. The user
                // instead sees a warning to run NpfInstaller.exe as administrator to register the
                // npf.sys driver. 0x30 is the Win32 MB_ICONWARNING style.
                const uint mBIconwarning = 0x00000030;
                MessageBox(IntPtr.Zero, "Запустите от имени администратора\nфайл NpfInstaller.exe расположенный в папке \\Dll\\\n строго после закрытия данного приложения\nдля регистрации драйвера npf.sys в системе.\nЗатем можно заново запустить данное приложение\nи попытаться выполнить автопоиск снова.", "Напоминание:", mBIconwarning);
            }
        }

        private void SearchDevicesCb(SadpDeviceInfo sadpDeviceInfo, IntPtr userData)
        {
            // Each found device becomes a DeviceSearchInfo tied to this vendor's factory, with the
            // encoder count narrowed to ushort.
            var deviceSearchInfo = new DeviceSearchInfo(Factory, sadpDeviceInfo.Ipv4Address, (int)sadpDeviceInfo.Port, sadpDeviceInfo.DevDesc, sadpDeviceInfo.SerialNo,
                (ushort)sadpDeviceInfo.NumberOfEncoders, 0, 0, 0, 0, sadpDeviceInfo.Mac);

            var args = new SearchDevicesEventArgs(deviceSearchInfo);

            // Passes each found device on to the handler given to StartSearchDevices, one call per
            // device.
            _onNewDevice(args);
        }

        public int StartLogin(UserLoginInfo userLoginInfo, DeviceInfoV30 deviceInfo)
        {
            return HikClient.StartLogin(userLoginInfo, deviceInfo);
        }

        public static DeviceTypes ConvertDeviceType(ushort devType)
        {
            // Types 30 through 49 inclusive count as IP cameras: 35 gives Ipc, while 29 and 50
            // give Dvr, as does any value outside that range.
            if (30 <= devType && devType <= 49)
            {
                return DeviceTypes.Ipc;
            }

            return DeviceTypes.Dvr;
        }

        public void RebootDevice(int userId)
        {
            // Takes a raw login id rather than a DeviceConnection.
            HikClient.RebootDevice(userId);
        }

        [Obsolete("Не работает на моделях наших устройствах")]
        public NetDvrAutoRebootCfg GetRebootSetings(DeviceConnection deviceConnection)
        {
            // Passes -1 as the channel, like the other device-wide settings.
            return GetStructure<NetDvrAutoRebootCfg>((ptr, structSize) => HikClient.GetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.GetAutoRebootCfg, -1, ptr, (uint)structSize));
        }

        [Obsolete("Не работает на моделях наших устройствах")]
        public void SetRebootSetings(DeviceConnection deviceConnection, NetDvrAutoRebootCfg netDvrAutoRebootCfg)
        {
            SetStructure(netDvrAutoRebootCfg, (ptr, structSize) => HikClient.SetDvrConfig(((HikDeviceConnection)deviceConnection).LoginId, DvrConfigCommands.SetAutoRebootCfg, -1, ptr, (uint)structSize));
        }
    }
}
