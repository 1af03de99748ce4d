using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Text;

namespace GARVOLIX.SdkWrapper.Hik
{
    public class HikClient
    {
        /// <summary>
        /// Every import below loads from this one path, so moving the native library means changing
        /// only this constant.
        /// </summary>
        private const string HikNetSdkDll = @"\Dll\HCNetSDK.dll";

        [DllImport(HikNetSdkDll)]
        private static extern uint NET_DVR_GetLastError();

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_Init();

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_Cleanup();

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetConnectTime(uint waitTime = 3000, uint tryTimes = 3);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetDVRMessageCallBack_V30(FMsgCallBack fMessageCallBack, IntPtr pUser);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetExceptionCallBack_V30(uint message, IntPtr hWnd, FExceptionCallBack fExceptionCallBack, IntPtr pUser);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_SetupAlarmChan_V30(int userId);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_CloseAlarmChan_V30(int alarmHandle);

        /// <summary>
        /// [In, Out] copies what the native login writes into the device information back into the
        /// caller's object. Without it the caller would only see the values it passed in.
        /// </summary>
        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_Login_V30(string ip, int port, string userName, string password, [In, Out] DeviceInfoV30 deviceInfo);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_Logout_V30(int loginId);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_Login_V40(UserLoginInfo userLoginInfo, [In, Out] DeviceInfoV30 deviceInfo);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_RealPlay_V30(int userId, ref NetDvrClientInfo clientInfo, FRealDataCallBack cbRealDataCallBackV30, IntPtr pUser, int bBlocked);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_RealPlay_V40(int lUserId, ref NetDvrPreviewInfo lpPreviewInfo, FRealDataCallBack cbRealDataCallBackV30, IntPtr pUser);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_StopRealPlay(int realHandle);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_GetDVRConfig(int userId, DvrConfigCommands dvrConfigCommand, int nChannel, IntPtr outBuffer, uint unOutBufferSize, ref uint unBytesReturned);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetDVRConfig(int userId, DvrConfigCommands dvrConfigCommand, int nChannel, IntPtr inBuffer, uint inBufferSize);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_GetRtspConfig(int userId, uint command, ref NetDvrRtspCfg netDvrRtspCfg, uint bufferSize);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetRtspConfig(int userId, uint command, ref NetDvrRtspCfg netDvrRtspCfg, uint bufferSize);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_PTZControlWithSpeed_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, int nStop, int nSpeed);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_PTZPreset_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, uint presetIndex);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_PTZCruise_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, byte cruiseRoute, byte cruisePoint, ushort input);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_FindFile_V30(int userId, ref NetDvrFileCond netDvrFileCond);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_FindFile_V40(int userId, ref NetDvrFileCondV40 netDvrFileCondV40);

        [DllImport(HikNetSdkDll)]
        private static extern FindNextFileResult NET_DVR_FindNextFile_V30(int findHandle, ref NetDvrFindDataV30 findData);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_FindClose_V30(int findHandle);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_PlayBackByName(int userId, string sPlayBackFileName, IntPtr hWnd);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_PlayBackByTime(int userId, int channel, ref NetDvrTime startTime, ref NetDvrTime stopTime, IntPtr hWnd);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_PlayBackByTime_V40(int userId, ref NetDvrVodPara netDvrVodPara);

        // SetPlayDataCallBack_V40: This function sets the callback function of the stream data for playback, for V4.0.1 and later versions.
        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_SetPlayDataCallBack_V40(int playHandle, FPlayDataCallBackV40 cbPlayDataCallBackV40, IntPtr pUser);

        // This function controls playback of video files by time. It is compatible with all functions supported by V3.0 version and later. The playback controls include starting playback, pausing playback, stopping playback, fast forward and slow forward playback, and some other functions. 
        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_PlayBackControl_V40(int playHandle, PlayBackCode playBackCode, IntPtr inBuf, uint inBufLen, IntPtr outBuf, IntPtr outBufLen);

        /// <summary>
        /// This binds the same native entry point a second time with a ref/out int signature. A
        /// single int can then go in and come back without allocating unmanaged buffers. The native
        /// side receives pointers to these ints, and their byte lengths go in the two length
        /// arguments.
        /// </summary>
        [DllImport(HikNetSdkDll, EntryPoint = "NET_DVR_PlayBackControl_V40")]
        private static extern bool NET_DVR_PlayBackControl_V40_modified(int playHandle, PlayBackCode playBackCode, ref int inBuf, uint inBufLen, out int outBuf, ref uint outBufLen);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_StopPlayBack(int playhandle);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_GetFileByTime_V40(int userId, string savedFileName, ref NetDvrPlayCond netDvrPlayCond);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_GetFileByName(int userId, string dvrFileName, string savedFileName);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_StopGetFile(int fileHandle);

        [DllImport(HikNetSdkDll)]
        private static extern int NET_DVR_GetDownloadPos(int fileHandle);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_RebootDVR(int userId);

        [DllImport(HikNetSdkDll)]
        private static extern bool NET_DVR_GetDeviceAbility(int userId, AbilityType abilityType, string inBuf, uint inLength, IntPtr outBuf, uint outLength);

        // NET_DVR_GetLastError, returns the last error code if the previously called function failed
        private static GarvolixVssSdkWrapperException GetLastException()
        {
            // Read the error right after the failing call. Any other SDK call made first can
            // overwrite the last-error value.
            var error = NET_DVR_GetLastError();
            int errorCode = ((int)error);
            // Only some codes map to a typed exception. Codes that `break` here, and codes with no
            // case, fall through to the generic exception below, which carries the raw code. That
            // includes 0 (no error) and the unlisted codes 28 to 99. Callers that catch by type
            // must allow for this.
            switch (errorCode)
            {
                //General errors, [Value:error code 0 - 99]
                case 0: // NET_DVR_NOERROR, No error.
                    break;
                case 1: // NET_DVR_PASSWORD_ERROR, Username or password is incorrect.
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.HikClient_UsernamePasswordEnteredIncorrect, Vendors.HikVision, errorCode);
                case 2: // NET_DVR_NOENOUGHPRI
                    return new GarvolixVssSdkWrapperSystemException("network mistake", Vendors.HikVision, errorCode);
                case 3: // NET_DVR_NOINIT, No initialize
                    return new GarvolixVssSdkWrapperSystemException("SDK is not initialized", Vendors.HikVision, errorCode);
                case 4: // NET_DVR_CHANNEL_ERROR, The channel number is wrong
                    return new GarvolixVssSdkWrapperOperationException(Resources.HikClient_InvalidChannelNumberThereChannel, Vendors.HikVision, errorCode);
                case 5: // NET_DVR_OVER_MAXLINK, There are too many clients connecting to the device
                    return new GarvolixVssSdkWrapperOperationException("The number of connection with the device has exceeded the max limit", Vendors.HikVision, errorCode);
                case 6: // NET_DVR_VERSIONNOMATCH, Version mismatch
                    break;
                case 7: // NET_DVR_NETWORK_FAIL_CONNECT, Network connection failed, could not connect to the device
                    return new GarvolixVssSdkWrapperNetworkException(Resources.HikClient_CouldNotConnectDevice, Vendors.HikVision, errorCode);
                case 8: // NET_DVR_NETWORK_SEND_ERROR, Failed to send data to the device
                    return new GarvolixVssSdkWrapperNetworkException("Failed to send data to the device", Vendors.HikVision, errorCode);
                case 9: // NET_DVR_NETWORK_RECV_ERROR, Failed to receive data from the device
                    return new GarvolixVssSdkWrapperNetworkException("Failed to receive data from the device", Vendors.HikVision, errorCode);
                case 10: // NET_DVR_NETWORK_RECV_TIMEOUT, The timeout error occurs when receiving data from the device
                    return new GarvolixVssSdkWrapperNetworkException("Timeout when receiving the data from the device", Vendors.HikVision, errorCode);
                case 11: // NET_DVR_NETWORK_ERRORDATA, Dade data transmitted is erroneous
                    return new GarvolixVssSdkWrapperNetworkException(Resources.HikClient_Network_ErrorData, Vendors.HikVision, errorCode);
                case 12: // NET_DVR_ORDER_ERROR, The call sequence of API is not correct
                    return new GarvolixVssSdkWrapperOperationException(Resources.HikClient_InvalidHikAPICallSequence, Vendors.HikVision, errorCode);
                case 13: // NET_DVR_OPERNOPERMIT, No permission
                    break;
                case 14: // NET_DVR_COMMANDTIMEOUT, Executing device command is timeout
                    return new GarvolixVssSdkWrapperOperationException("Executing command on the device is timeout", Vendors.HikVision, errorCode);
                case 15: // NET_DVR_ERRORSERIALPORT, Wrong serial port number
                    break;
                case 16: // NET_DVR_ERRORALARMPORT, Wrong alarm input or output port
                    break;
                case 17: // NET_DVR_PARAMETER_ERROR, Error in input or output parameter of the SDK API
                    return new GarvolixVssSdkWrapperOperationException("Parameter error. Input or output parameter in the SDK API is NULL", Vendors.HikVision, errorCode);
                case 18: // NET_DVR_CHAN_EXCEPTION, The device is not authenticated
                    break;
                case 19: // NET_DVR_NODISK, No hard disk
                    break;
                case 20: // NET_DVR_ERRORDISKNUM, Wrong hard disk number
                    break;
                case 21: // NET_DVR_DISK_FULL, The hard disk is full
                    break;
                case 22: // NET_DVR_DISK_ERROR, Hard disk error
                    break;
                case 23: // NET_DVR_NOSUPPORT, The device does not support this function
                    return new GarvolixVssSdkWrapperOperationException(Resources.TheDeviceDoesNotSupportFeature, Vendors.HikVision, errorCode);
                case 24: // NET_DVR_BUSY, The device is busy
                    break;
                case 25: // NET_DVR_MODIFY_FAIL, The device failed to modify
                    break;
                case 26: // NET_DVR_METHOD_ERROR, The function calling sequence is wrong
                    break;
                case 27: // NET_DVR_NETWORK_FAIL_BIND, Failed to bind port number
                    break;

                case 41:
                    return new GarvolixVssSdkWrapperSystemException("Resource allocation error", Vendors.HikVision, errorCode);
                case 43:
                    return new GarvolixVssSdkWrapperSystemException("Buffer is not enough", Vendors.HikVision, errorCode);
                case 44:
                    return new GarvolixVssSdkWrapperNetworkException("Create SOCKET error", Vendors.HikVision, errorCode);
                case 46:
                    return new GarvolixVssSdkWrapperAuthenticationException("The number of login or preview connections has exceeded the SDK limitation", Vendors.HikVision, errorCode);

                case 52:
                    return new GarvolixVssSdkWrapperAuthenticationException("The number of login user has reached the maximum limit", Vendors.HikVision, errorCode);
                case 72:
                    return new GarvolixVssSdkWrapperNetworkException("Failed to bind socket", Vendors.HikVision, errorCode);
                case 73:
                    return new GarvolixVssSdkWrapperNetworkException("Socket disconnected. It is caused by network disconnection or destination unreachable.", Vendors.HikVision, errorCode);
                case 79:
                    return new GarvolixVssSdkWrapperOperationException(Resources.HikClient_AlreadyRegisteredUserWithName, Vendors.HikVision, errorCode);
            }

            // The raw code goes into the message and also into the exception, so an unmapped code
            // can still be traced. For example, code 6 gives the generic exception with 6 in its
            // text.
            return new GarvolixVssSdkWrapperException(Resources.ThisExceptionCode + errorCode + Resources.NotYetBeenDocumented, Vendors.HikVision, errorCode);
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public static void Init()
        {
            if (!NET_DVR_Init())
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Cleans up resource allocated by the SDK.
        /// </summary>
        public static void Cleanup()
        {
            if (!NET_DVR_Cleanup())
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Sets the timeout for the SDK connection
        /// </summary>
        /// <param name="waitTime">Timeout (in milliseconds), range: [300,75000], recommended to 3000ms</param>
        /// <param name="tryTimes">Try times to reconnect, range: [1,10], recommended to 3</param>
        public static void SetConnectTime(uint waitTime, uint tryTimes)
        {
            if (!NET_DVR_SetConnectTime(waitTime, tryTimes))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Message callback function, receives the alarm information that device uploads from SDK
        /// </summary>
        /// <param name="fMessageCallBack">callback function</param>
        public static void SetDVRMessageCallBack_V30(FMsgCallBack fMessageCallBack)
        {
            if (!NET_DVR_SetDVRMessageCallBack_V30(fMessageCallBack, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        public static void SetExceptionCallBack_V30(FExceptionCallBack fExceptionCallBack)
        {
            // Message 0 and a zero window handle mean exceptions are reported only through the
            // callback, not posted to a window. The callback delegate must stay alive for as long
            // as it is registered.
            if (!NET_DVR_SetExceptionCallBack_V30(0, IntPtr.Zero, fExceptionCallBack, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        public static int SetupAlarmChan_V30(int userId)
        {
            int alarmHandle = NET_DVR_SetupAlarmChan_V30(userId);
            // The SDK signals failure with -1. Any other value, including 0, is a valid alarm
            // handle and must later be closed with CloseAlarmChan_V30.
            if (alarmHandle == -1)
            {
                throw GetLastException();
            }
            return alarmHandle;
        }

        public static void CloseAlarmChan_V30(int alarmHandle)
        {
            if (!NET_DVR_CloseAlarmChan_V30(alarmHandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Login to the device
        /// </summary>
        /// <param name="ip">Device IP</param>
        /// <param name="port">Device port</param>
        /// <param name="userName">Username</param>
        /// <param name="password">password</param>
        /// <param name="deviceInfo">equipment information</param>
        /// <returns>UserID</returns>
        public static int Login(string ip, int port, string userName, string password, DeviceInfoV30 deviceInfo)
        {
            var userId = NET_DVR_Login_V30(ip, port, userName, password, deviceInfo);
            // -1 means the login failed. Any other value, including 0, is a user ID that the other
            // calls take and that Logout must release.
            if (userId == -1)
            {
                throw GetLastException();
            }
            return userId;
        }

        public static void Logout(int loginId)
        {
            if (!NET_DVR_Logout_V30(loginId))
            {
                throw GetLastException();
            }
        }

        public static int StartLogin(UserLoginInfo userLoginInfo, DeviceInfoV30 deviceInfo)
        {
            var userId = NET_DVR_Login_V40(userLoginInfo, deviceInfo);
            if (userId == -1)
            {
                throw GetLastException();
            }
            return userId;
        }

        /// <summary>
        /// This function configures the device to start real-timestreaming, and then the device begins to upload data via the created socket. SDK calls the latest client stream callback function to receive data via supplied sockets.
        /// </summary>
        /// <param name="clientInfo">Preview parameters</param>
        /// <param name="cbRealDataCallBackV30">Stream data callback function;</param>
        /// <param name="pUser">User data</param>
        /// <param name="bBlocked">Whether request the streaming;1: request the streaming, function returns after the device connection;0: no request the streaming, function returns after creating connections</param>
        /// <returns>-1 fail, else return preview handle </returns>
        public static int RealPlayV30(int userId, ref NetDvrClientInfo clientInfo, FRealDataCallBack cbRealDataCallBackV30, IntPtr pUser, int bBlocked)
        {
            var handle = NET_DVR_RealPlay_V30(userId, ref clientInfo, cbRealDataCallBackV30, pUser, bBlocked);
            if (handle == -1)
            {
                throw GetLastException();
            }

            return handle;
        }

        /// <summary>
        /// This function configures the device to initiate the real-time streaming playback, and have the device send the streaming data to the created socket. The SDK receives data sent by the device via sockets. 
        /// </summary>
        /// <param name="lUserId">User ID, from NET_DVR_Login_V30 return value</param>
        /// <param name="lpPreviewInfo">Preview parameters</param>
        /// <param name="cbRealDataCallBackV30">Stream data callback function, If you set to NULL, it means no requesting stream</param>
        /// <param name="pUser">User data</param>
        /// <returns>-1 reclaim is failed, otherwise the handle is returned. </returns>
        public static int RealPlayV40(int lUserId, ref NetDvrPreviewInfo lpPreviewInfo, FRealDataCallBack cbRealDataCallBackV30, IntPtr pUser)
        {
            var handle = NET_DVR_RealPlay_V40(lUserId, ref lpPreviewInfo, cbRealDataCallBackV30, pUser);
            if (handle == -1)
            {
                throw GetLastException();
            }
            return handle;
        }

        /// <summary>
        /// Stop the stream
        /// </summary>
        /// <param name="realHandle">real-time streaming handle</param>
        public static void StopRealPlay(int realHandle)
        {
            // A negative handle is never a live stream, so this returns without calling the SDK.
            // Callers can then stop a stream that never opened (handle -1) without getting an
            // exception.
            if (realHandle < 0) { return; }

            if (!NET_DVR_StopRealPlay(realHandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Get the specific parameter configuration by the command
        /// </summary>
        /// <param name="userId">Device handle obtained from NET_DVR_Login_V300</param>
        /// <param name="dvrConfigCommand">Command defined by a macro</param>
        /// <param name="nChannel">Channel number</param>
        /// <param name="outBuffer">Return the result of this configuration; content refered by command</param>
        /// <param name="unOutBufferSize">The size of the structure that recive the results</param>
        /// <returns>Returns the actual length of received data if it was succeeded</returns>
        public static uint GetDvrConfig(int userId, DvrConfigCommands dvrConfigCommand, int nChannel, IntPtr outBuffer, uint unOutBufferSize)
        {
            uint bytesReturned = 0;

            var returnValue = NET_DVR_GetDVRConfig(userId, dvrConfigCommand, nChannel, outBuffer, unOutBufferSize,
                                                     ref bytesReturned);
            // Unlike the Set call, the native Get is declared to return int. Zero means failure,
            // and any non-zero value means success.
            if (returnValue == 0)
            {
                throw GetLastException();
            }

            // bytesReturned is what the device wrote, and it can be smaller than unOutBufferSize.
            // outBuffer must stay allocated for at least unOutBufferSize bytes during the call.
            return bytesReturned;
        }

        public static void SetDvrConfig(int userId, DvrConfigCommands dvrConfigCommand, int nChannel, IntPtr inBuffer, uint inBufferSize)
        {
            if (!NET_DVR_SetDVRConfig(userId, dvrConfigCommand, nChannel, inBuffer, inBufferSize))
            {
                throw GetLastException();
            }
        }

        public static NetDvrRtspCfg GetRtspConfig(int userId)
        {
            NetDvrRtspCfg netDvrRtspCfg = new NetDvrRtspCfg();
            // Command 0 with the marshaled size of NetDvrRtspCfg tells the SDK how large the
            // structure is. If the struct's layout changes, this size changes with it and must
            // still match what the SDK expects.
            if (!NET_DVR_GetRtspConfig(userId, 0, ref netDvrRtspCfg, (uint)Marshal.SizeOf(typeof(NetDvrRtspCfg))))
            {
                throw GetLastException();
            }
            return netDvrRtspCfg;
        }

        public static void SetRtspConfig(int userId, NetDvrRtspCfg netDvrRtspCfg)
        {
            if (!NET_DVR_SetRtspConfig(userId, 0, ref netDvrRtspCfg, (uint)Marshal.SizeOf(typeof(NetDvrRtspCfg))))
            {
                throw GetLastException();
            }
        }

        public static void PtzControlWithSpeed_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, bool performStop, int nSpeed)
        {
            // The SDK takes the stop flag as an int: 1 stops the movement, 0 starts it.
            if (!NET_DVR_PTZControlWithSpeed_Other(userId, nChannel, hikPtzCommand, performStop ? 1 : 0, nSpeed))
            {
                throw GetLastException();
            }
        }

        public static void PtzPreset_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, uint presetIndex)
        {
            // Only the three preset commands reach the SDK. Any other command returns without a
            // call and without an exception, so a wrong command fails silently.
            switch (hikPtzCommand)
            {
                case HikPtzCommand.SetPreset:
                case HikPtzCommand.CleanPreset:
                case HikPtzCommand.GoToPreset:
                    if (!NET_DVR_PTZPreset_Other(userId, nChannel, hikPtzCommand, presetIndex))
                    {
                        throw GetLastException();
                    }
                    break;
            }
        }

        public static void PtzCruise_Other(int userId, int nChannel, HikPtzCommand hikPtzCommand, byte cruiseRoute, byte cruisePoint, ushort input)
        {
            // Only the listed cruise commands reach the SDK. Any other command is ignored with no
            // call and no error.
            switch (hikPtzCommand)
            {
                case HikPtzCommand.FillPreSeq:
                case HikPtzCommand.SetSeqDwell:
                case HikPtzCommand.SetSeqSpeed:
                case HikPtzCommand.ClearPresetSeq:
                case HikPtzCommand.RunSeq:
                case HikPtzCommand.StopSeq:
                    if (!NET_DVR_PTZCruise_Other(userId, nChannel, hikPtzCommand, cruiseRoute, cruisePoint, input))
                    {
                        throw GetLastException();
                    }
                    break;
            }
        }

        /// <summary>
        /// This function search file. You can specify the file type, search range, etc.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="netDvrFileCond">Files restrictions (like start time, end time, channel number etc)</param>
        /// <returns> -1 = searching failed, otherwise the handle of searching is returned.  </returns>
        public static int FindFile_V30(int userId, NetDvrFileCond netDvrFileCond)
        {
            int findHandle = NET_DVR_FindFile_V30(userId, ref netDvrFileCond);
            if (findHandle == -1)
            {
                throw GetLastException();
            }

            return findHandle;
        }

        /// <summary>
        /// This API function searches file by given an ID, supports to search for files by time and channel number, for V4.0 version and later.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="netDvrFileCondV40">File restrictions</param>
        /// <returns> -1 = searching failed, otherwise the handle of searching is returned. </returns>
        public static int FindFile_V40(int userId, NetDvrFileCondV40 netDvrFileCondV40)
        {
            int findHandle = NET_DVR_FindFile_V40(userId, ref netDvrFileCondV40);
            if (findHandle == -1)
            {
                throw GetLastException();
            }

            return findHandle;
        }

        /// <summary>
        /// Searches file after setting search condition. 
        /// </summary>
        /// <param name="findHandle">The searching handle, created by the NET_DVR_FindFile_V30 and NET_DVR_FindFile_V40.</param>
        /// <param name="findData">File information</param>
        /// <returns>Execution status</returns>
        public static FindNextFileResult FindNextFile_V30(int findHandle, ref NetDvrFindDataV30 findData)
        {
            FindNextFileResult retFileResult = NET_DVR_FindNextFile_V30(findHandle, ref findData);
            // Only IsFailed throws. Every other result is returned, because the caller's search
            // loop must tell found, still-searching and finished apart and keep calling until
            // done. Close the handle with FindClose_V30 afterwards.
            if (retFileResult == FindNextFileResult.IsFailed)
            {
                throw GetLastException();
            }

            return retFileResult;
        }
        public static void FindClose_V30(int findHandle)
        {
            if (!NET_DVR_FindClose_V30(findHandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// This function plays back file by name, resumable function is supported.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="sPlayBackFileName">File name</param>
        /// <param name="hWnd">Playback window handle</param>
        /// <returns>playback handle</returns>
        public static int PlayBackByName(int userId, string sPlayBackFileName, IntPtr hWnd)
        {
            int handle = NET_DVR_PlayBackByName(userId, sPlayBackFileName, hWnd);
            if (handle == -1)
            {
                throw GetLastException();
            }

            return handle;
        }

        /// <summary>
        /// Plays back by time
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="channel">Set playback channel No</param>
        /// <param name="startTime">Playback start time</param>
        /// <param name="stopTime">Playback end time </param>
        /// <returns>playback handle</returns>
        public static int PlayBackByTime(int userId, int channel, NetDvrTime startTime, NetDvrTime stopTime)
        {
            // A zero window handle means the SDK draws nothing. Stream data is expected through a
            // callback set with SetPlayDataCallBack_V40.
            int handle = NET_DVR_PlayBackByTime(userId, channel, ref startTime, ref stopTime, IntPtr.Zero);
            if (handle == -1)
            {
                throw GetLastException();
            }

            return handle;
        }

        /// <param name="userId">登陆recorder后得到的值</param>
        public static int PlayBackByTime_V40(int userId, NetDvrVodPara netDvrVodPara)
        {
            int handle = NET_DVR_PlayBackByTime_V40(userId, ref netDvrVodPara);
            if (handle == -1)
            {
                throw GetLastException();
            }

            return handle;
        }


        public static void SetPlayDataCallBack_V40(int playHandle, FPlayDataCallBackV40 cbPlayDataCallBackV40)
        {
            // No user data is passed, so the callback receives a zero pUser. The delegate must
            // stay referenced while playback runs.
            if (!NET_DVR_SetPlayDataCallBack_V40(playHandle, cbPlayDataCallBackV40, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        public static void PlayBackControl_V40(int playHandle, PlayBackCode playBackCode)
        {
            // This overload is for control codes that carry no input or output. All buffers and
            // lengths are zero.
            if (!NET_DVR_PlayBackControl_V40(playHandle, playBackCode, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        public static void PlayBackControl_V40(int playHandle, PlayBackCode playBackCode, int inBuf, out int outBuf)
        {
            // The output length is passed by ref because the SDK can write back how many bytes it
            // produced. Both the input and output lengths are 4 bytes, the size of an int.
            uint outBufLen = (uint)Marshal.SizeOf(typeof(int));

            if (!NET_DVR_PlayBackControl_V40_modified(playHandle, playBackCode, ref inBuf, (uint)Marshal.SizeOf(typeof(int)), out outBuf, ref outBufLen))
            {
                throw GetLastException();
            }
        }

        public static void StopPlayBack(int playhandle)
        {
            if (!NET_DVR_StopPlayBack(playhandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// This function gets file by time.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="savedFileName">The file name which need to be saved</param>
        /// <param name="netDvrPlayCond">File time, channel number</param>
        /// <returns>-1 = function failed, otherwise successful and the download handle of the file is returnd. </returns>
        public static int GetFileByTime_V40(int userId, string savedFileName, NetDvrPlayCond netDvrPlayCond)
        {
            int handle = NET_DVR_GetFileByTime_V40(userId, savedFileName, ref netDvrPlayCond);
            if (handle == -1)
            {
                throw GetLastException();
            }

            return handle;
        }

        /// <summary>
        /// This function gets file by name.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="dvrFileName">File name</param>
        /// <param name="savedFileName">The file name which need to be saved</param>
        /// <returns>-1 = function failed, otherwise successful and the handle of the file downloading is returned. </returns>
        public static int GetFileByName(int userId, string dvrFileName, string savedFileName)
        {
            int fileHandle = NET_DVR_GetFileByName(userId, dvrFileName, savedFileName);
            if (fileHandle == -1)
            {
                throw GetLastException();
            }
            return fileHandle;
        }

        public static void StopGetFile(int fileHandle)
        {
            if (!NET_DVR_StopGetFile(fileHandle))
            {
                throw GetLastException();
            }
        }

        public static int GetDownloadPos(int fileHandle)
        {
            int downLoadPos = NET_DVR_GetDownloadPos(fileHandle);
            // -1 means failure. Any other value is returned as the SDK's download position for
            // this handle.
            if (downLoadPos == -1)
            {
                throw GetLastException();
            }

            return downLoadPos;
        }

        public static void RebootDevice(int userId)
        {
            if (!NET_DVR_RebootDVR(userId))
            {
                throw GetLastException();
            }
        }


        /// <summary>
        /// This function checks whether the device supports a certain function (configuration, alarm and parameters etc.)
        /// </summary>
        /// <param name="userId">登陆recorder后得到的值</param>
        /// <param name="inBuf">input XML</param>
        /// <param name="inLength">input XML length</param>
        /// <param name="outBuf">output XML</param>
        /// <param name="outLength">output XML length</param>
        public static bool GetDeviceAbility(int userId, AbilityType abilityType, string inBuf, uint inLength, IntPtr outBuf, uint outLength)
        {
            // This method never returns false. It either returns true or throws, so a caller's
            // check of the result only ever sees true.
            bool result = NET_DVR_GetDeviceAbility(userId, abilityType, inBuf, inLength, outBuf, outLength);
            if (!result)
            {
                throw GetLastException();
            }

            return true;
        }
    }

    /// <summary>
    /// Pack = 1 with this exact field order and these array sizes must match the native structure
    /// byte for byte. Counting the fields gives 180 bytes: 116 for the leading uints and arrays, 22
    /// single bytes, a 2-byte ushort, 24 bytes for the type name, 1 byte, and 15 reserved bytes.
    /// Adding, removing or resizing any field shifts everything after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NetDvrDeviceCfgV40
    {
        /// <summary>
        /// dwSize is expected to hold the structure's own size, for example from Marshal.SizeOf,
        /// before the structure is passed to the SDK.
        /// </summary>
        public uint dwSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sDVRName;

        public uint dwDVRID;

        public uint dwRecycleRecord;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] sSerialNumber;

        public uint dwSoftwareVersion;

        public uint dwSoftwareBuildDate;

        public uint dwDSPSoftwareVersion;

        public uint dwDSPSoftwareBuildDate;

        public uint dwPanelVersion;

        public uint dwHardwareVersion;

        public byte byAlarmInPortNum;

        public byte byAlarmOutPortNum;

        public byte byRS232Num;

        public byte byRS485Num;

        public byte byNetworkPortNum;

        public byte byDiskCtrlNum;

        public byte byDiskNum;

        public byte byDVRType;

        public byte byChanNum;

        public byte byStartChan;

        public byte byDecordChans;

        public byte byVGANum;

        public byte byUSBNum;

        public byte byAuxoutNum;

        public byte byAudioNum;

        public byte byIPChanNum;

        public byte byZeroChanNum; //零通道个数

        public byte bySupport; //能力集扩充

        public byte byEsataUseage;

        public byte byIPCPlug;

        public byte byStorageMode;

        public byte bySupport1;

        public ushort wDevType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] byDevTypeName;

        public byte bySupport2;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] byRes2;

        public string DvrName
        {
            // Every NUL byte is removed, including ones in the middle. This differs from
            // DevTypeName, which stops at the first NUL. sDVRName must not be null here.
            get { return System.Text.Encoding.GetEncoding(Resources.NetDvrDeviceCfgV40_DeviceNameEncoding).GetString(sDVRName).Replace("\0", ""); }
            set
            {
                byte[] data = System.Text.Encoding.GetEncoding(Resources.NetDvrDeviceCfgV40_DeviceNameEncoding).GetBytes(value);
                // The name is written into exactly 32 bytes. Shorter names are padded with zeros,
                // and longer encodings are cut at 32 bytes, which can split a multi-byte
                // character. sDVRName must already be a 32-byte array, or this throws.
                for (int i = 0; i < 32; i++)
                {
                    sDVRName[i] = i < data.Length ? data[i] : (byte)0;
                }
            }
        }

        public string DevTypeName
        {
            get
            {
                // A struct created with `new` and never filled by the SDK has a null array, so
                // this returns an empty string instead of throwing.
                if (byDevTypeName == null)
                {
                    return string.Empty;
                }
                // The string ends at the first NUL. If there is none, all 24 bytes are decoded.
                int index = byDevTypeName.Length;
                for (int i = 0; i < byDevTypeName.Length; ++i)
                {
                    if (byDevTypeName[i] == '\0')
                    {
                        index = i;
                        break;
                    }
                }
                return System.Text.Encoding.GetEncoding(Resources.NetDvrDeviceCfgV40_DeviceNameEncoding).GetString(byDevTypeName, 0, index).Replace("\0", "");
            }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrTime
    {
        public uint dwYear;
        public uint dwMonth;
        public uint dwDay;
        public uint dwHour;
        public uint dwMinute;
        public uint dwSecond;

        /// <summary>
        /// Milliseconds and DateTimeKind are dropped, so converting a DateTime to this type and
        /// back loses sub-second precision and the Kind.
        /// </summary>
        public static implicit operator NetDvrTime(DateTime dateTime)
        {
            return new NetDvrTime
            {
                dwYear = (uint)dateTime.Year,
                dwMonth = (uint)dateTime.Month,
                dwDay = (uint)dateTime.Day,
                dwHour = (uint)dateTime.Hour,
                dwMinute = (uint)dateTime.Minute,
                dwSecond = (uint)dateTime.Second
            };
        }

        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for fields it cannot accept.
        /// An all-zero NetDvrTime has year, month and day 0, so converting one throws instead of
        /// giving a default date.
        /// </summary>
        public static implicit operator DateTime(NetDvrTime netDvrTime)
        {
            return new DateTime((int)netDvrTime.dwYear, (int)netDvrTime.dwMonth, (int)netDvrTime.dwDay,
                                     (int)netDvrTime.dwHour, (int)netDvrTime.dwMinute, (int)netDvrTime.dwSecond);
        }
    }
}
