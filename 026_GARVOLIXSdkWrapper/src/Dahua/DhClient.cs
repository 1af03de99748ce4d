/*
 * Exposes a static facade over two native SDK libraries. Private P/Invoke declarations bind the
 * exported functions, and public wrappers call them, turning a false result or a zero handle into
 * an exception. Failures are translated by GetLastException, which reads the library's last error
 * code and maps it to a system, network, operation or generic wrapper exception. Login failures
 * use the code returned through the login call instead. Handles returned by the login, search,
 * live view, file search, download and playback calls are plain ints that the caller passes back
 * to the matching stop, close or control method. Callbacks are handed to native code with a zero
 * user-data pointer, so callers keep any context themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Holds no instance state. Every member is static, so the only state between calls is held by
    /// the native library and in the handles callers keep.
    /// </summary>
    public sealed class DhClient
    {
        /// <summary>
        /// Import paths for the two native libraries. The net library backs every import except
        /// CLIENT_ParseData and CLIENT_PacketData, which use the config library.
        /// </summary>
        private const string DhNetSdkDll = @"\Dll\dhnetsdk.dll";
        private const string DhConfigSdkDll = @"\Dll\dhconfigsdk.dll";
        /// <summary>
        /// Wait value passed to GetNewDevConfig, SetNewDevConfig and QueryNewSystemInfo in place of
        /// their import default of 500, so these three calls get twenty times that wait.
        /// </summary>
        private const int WaitTimeForJsonConfiguration = 10000;

        /// <summary>
        /// Read only inside GetLastException. Each wrapper calls it directly after its failing
        /// native call, with no other SDK call in between.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern UInt32 CLIENT_GetLastError();

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_Init(FDisConnect cbDisConnect, IntPtr dwUser);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern void CLIENT_Cleanup();

        /// <summary>
        /// Unlike most imports, a zero return marks failure and the reason comes back through the
        /// out error parameter; Login interprets both.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_Login(string ipAddress, ushort port, string userName, string password, out NetDeviceInfo netDeviceInfo, out int error);
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_StartLogin(string ipAddress, ushort port, string userName, string password, int specCap, IntPtr capParam, FHaveLogin cbHaveLogin, IntPtr dwUser);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopLogin(int loginId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_Logout(int loginId);
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_StartSearchDevices(FSearchDevices cbSearchDevices, IntPtr userData, string localIp = null);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopSearchDevices(int searchHandle);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_ModifyDevice(DeviceNetInfoEx deviceNetInfoEx, uint waitTime, ref int error, IntPtr localIp, IntPtr reserved);
        /// <summary>
        /// The definition object is marked In and Out so it is marshaled to native code and back.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryProductionDefinition(int loginId, [In, Out] DhProductionDefinition dhProductionDefinition, int waitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QuerySystemInfo(int loginId, SystemAbilityTypes systemAbilityType, IntPtr buffer, int bufferSize, out int returnedSize, int waitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryDevState(int loginId, DhDevState dhDevState, IntPtr buffer, int bufferSize, out int returnedLen, int waitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_GetDevConfig(int loginId, DevConfigCommand devConfigCommand, int nChannel, IntPtr outBuffer, uint nOutBufferSize, out uint unBytesReturned, int nWaitTime);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SetDevConfig(int loginId, DevConfigCommand devConfigCommand, int nChannel, IntPtr inBuffer, uint nInBufferSize, int nWaitTime);

        /// <summary>
        /// The StringBuilder parameters act as native ANSI character buffers. The wrappers pass
        /// each builder's Capacity as its size, so the caller sizes the buffer by setting Capacity
        /// beforehand.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_GetNewDevConfig(int loginId, string newDevConfigCommand, int channel, StringBuilder outBuffer, uint outBufferSize, ref int error, int waitTime = 500);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SetNewDevConfig(int loginId, string newDevConfigCommand, int channel, StringBuilder inBuffer, uint inBufferSize, ref int error, ref int restart, int waitTime = 500);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryNewSystemInfo(int loginId, string szCommand, int channel, StringBuilder outBuffer, uint outBufferSize, ref int error, int waitTime = 500);

        [DllImport(DhConfigSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_ParseData(string newDevConfigCommand, StringBuilder inBuffer, IntPtr outBuffer, uint outBufferSize, ref int returnedLength);

        [DllImport(DhConfigSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_PacketData(string newDevConfigCommand, IntPtr inBuffer, uint inBufferSize, StringBuilder outBuffer, uint outBufferSize);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryChannelName(int loginId, byte[] channelNameBuf, int nBufferLength, out int nChannelCount, int nWaitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_RealPlayEx(int loginId, int channelNum, IntPtr hWnd, RealplayTypes realplayType = RealplayTypes.RealPlay);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopRealPlayEx(int playId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SaveRealData(int playId, string fileName);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopSaveRealData(int playId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SetRealDataCallBack(int playId, FRealDataCallBack cbRealDataCallBack, IntPtr dwUser);

        /// <summary>
        /// The time bounds are native by-reference parameters. The wrappers take them by value and
        /// pass references to their own parameters.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_FindFile(int loginId, int channelId, RecordFileTypes recordFileType, IntPtr cardId, [In] ref NetTime timeStart, [In] ref NetTime timeEnd, bool searchByTime = false, int waitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_FindNextFile(int findFileId, out DhNetRecordFileInfo dhNetRecordFileInfo);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_FindClose(int findFileId);


        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryRecordFile(int loginId, int channelId, RecordFileTypes recordFileType, [In] ref NetTime timeStart, [In] ref NetTime timeEnd, IntPtr cardId, IntPtr recordFileInfo, int maxLen, ref int fileCount, int waitTime = 1000, bool searchByTime = false);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryRecordStatus(int loginId, int channelId, RecordFileTypes recordFileType, ref NetTime month, string cardId, out NetRecordStatus netRecordStatus, int waitTime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_DownloadByRecordFile(int loginId, ref DhNetRecordFileInfo dhNetRecordFileInfo, string fileNameToSave, FDownloadPosCallBack cbDownloadPosCallBack, IntPtr userData);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_DownloadByTime(int loginId, int channelId, int recordFileType, ref NetTime timeStart, ref NetTime timeEnd, string fileNameToSave, FTimeDownloadPosCallBack cbDownloadPosCallBack, IntPtr userData);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopDownload(int fileHandle);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_PlayBackByRecordFileEx(int loginId, ref DhNetRecordFileInfo dhNetRecordFileInfo, IntPtr hWnd, FDownloadPosCallBack cbDownloadPosCallBack, IntPtr downloadPosUserData, FRealDataCallBack cbRealDataCallBack, IntPtr dataCallbackUserData);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern int CLIENT_PlayBackByTimeEx(int loginId, int channelId, ref NetTime timeStart, ref NetTime timeEnd, IntPtr hWnd, FDownloadPosCallBack cbDownloadPosCallBack, IntPtr downloadPosUserData, FRealDataCallBack cbRealDataCallBack, IntPtr dataCallbackUserData);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopPlayBack(int playbackId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_PlayBackControlDirection(int playbackId, int backwardPlayDirection);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_PausePlayBack(int playbackId, int pausePlayback);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_FastPlayBack(int playbackId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SlowPlayBack(int playbackId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_GetFramePlayBack(int playbackId, out int fileFrameRate, out int playFrameRate);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_SetFramePlayBack(int playbackId, int playFrameRate);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_NormalPlayBack(int playbackId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StepPlayBack(int playbackId, int stop);




        /// <summary>
        /// Declared void, so SetDvrMessCallBack has no result to check and never throws.
        /// </summary>
        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern void CLIENT_SetDVRMessCallBack(FMessCallBack cbMessage, IntPtr dwUser);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StartListenEx(int loginId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_StopListen(int loginId);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_DHPTZControlEx(int loginId, int channelId, DhPtzCommands dhPtzCommand, int param1, int param2, int param3, bool stop);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_QueryUserInfoEx(int lLoginID, IntPtr info, int waittime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_OperateUserInfoEx(int lLoginID, UserOperationCommands nOperateType, IntPtr opParam, IntPtr subParam, int waittime = 1000);

        [DllImport(DhNetSdkDll, CharSet = CharSet.Ansi)]
        private static extern bool CLIENT_RebootDev(int loginId);

        /// <summary>
        /// Builds the exception for the last native failure. Every exception carries the vendor tag
        /// and the masked code. A code of 0 returns null, and any code not listed falls to the
        /// default branch. Example: a raw value of 0x80000007 masks to 7 and yields an operation
        /// exception with the incorrect-parameter resource message, the same result as a raw 7.
        /// </summary>
        private static GarvolixVssSdkWrapperException GetLastException()
        {
            var lastErrorId = CLIENT_GetLastError();
            // Masking with 0x7fffffff clears the top bit, so the value fits in an int and
            // Convert.ToInt32 on the uint cannot overflow.
            var errorCode = Convert.ToInt32(lastErrorId & 0x7fffffffu);
            switch (errorCode)
            {
                // Zero means no error was recorded, so no exception object is created.
                case 0: return null;
                // Code 1 alone maps to the system exception type, which is built here without a
                // message.
                case 1: return new GarvolixVssSdkWrapperSystemException(Vendors.Dahua, errorCode);
                case 2: return new GarvolixVssSdkWrapperNetworkException("Network mistake", Vendors.Dahua, errorCode);
                case 4: return new GarvolixVssSdkWrapperOperationException("Handle is invalid", Vendors.Dahua, errorCode);
                case 5: return new GarvolixVssSdkWrapperOperationException("Failed to open channel", Vendors.Dahua, errorCode);
                case 7: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_IncorrectParameterSDKFunction, Vendors.Dahua, errorCode);
                case 10: return new GarvolixVssSdkWrapperOperationException("Error occurs when apply for render resources", Vendors.Dahua, errorCode);
                case 15: return new GarvolixVssSdkWrapperOperationException("The record library has not been initialized", Vendors.Dahua, errorCode);
                case 21: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_ErrorOccurredWhileVerifyingReceivedData, Vendors.Dahua, errorCode);
                case 22: return new GarvolixVssSdkWrapperOperationException("Insufficient cache", Vendors.Dahua, errorCode);
                case 32: return new GarvolixVssSdkWrapperOperationException("Failed to get system property setup GETCFG_SYSATTR", Vendors.Dahua, errorCode);
                case 34: return new GarvolixVssSdkWrapperOperationException("Failed to get general property", Vendors.Dahua, errorCode);
                case 36: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_ReceivingNetworkConfigFailed, Vendors.Dahua, errorCode);
                case 37: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_FailedGetChannelName, Vendors.Dahua, errorCode);
                case 56: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_СhangeNetworkConfigFailed, Vendors.Dahua, errorCode);
                case 58: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_CouldNotApplyVideoSettings, Vendors.Dahua, errorCode);
                case 126: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_RenderingError, Vendors.Dahua, errorCode);
                case 127: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_ErrorSettingFrameRateRenderer, Vendors.Dahua, errorCode);
                case 148: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_UserAuthorityExceedsGroupAuthorityRange, Vendors.Dahua, errorCode);
                case 381: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_ReceivingDeviceRelatedConfigFailed, Vendors.Dahua, errorCode);
                case 382: return new GarvolixVssSdkWrapperOperationException(Resources.DhClient_SetDeviceRelatedConfigFailed, Vendors.Dahua, errorCode);

                // Unlisted codes get the base exception with a message of resource prefix, number,
                // then resource suffix. For example, code 99 gives prefix + "99" + suffix.
                default:
                    return new GarvolixVssSdkWrapperException(Resources.ThisExceptionCode + errorCode + Resources.NotYetBeenDocumented, Vendors.Dahua, errorCode);
            }
        }

        /// <summary>
        /// Registers the disconnect callback with a zero user pointer and raises the last error on
        /// failure. The delegate is handed to unmanaged code, so the caller must keep it referenced
        /// for as long as native code may invoke it; otherwise the garbage collector can reclaim
        /// it.
        /// </summary>
        public static void Init(FDisConnect cbDisConnect)
        {
            if (!CLIENT_Init(cbDisConnect, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Releases the native library. It reports no result and never throws.
        /// </summary>
        public static void Cleanup()
        {
            CLIENT_Cleanup();
        }

        /// <summary>
        /// Logs in synchronously and returns the nonzero login handle that most other methods take.
        /// A zero handle means failure, and the reason comes from the out error code, not
        /// GetLastException. Codes 1 and 2 raise an authentication exception, codes 3, 8 and 9 a
        /// network exception, and any other code the base exception. Each carries the message from
        /// GetLoginErrorMessage and an exception code of 0, not the login code.
        /// </summary>
        public static int Login(string ipAddress, ushort port, string userName, string password, out NetDeviceInfo netDeviceInfo)
        {
            int error;
            var loginId = CLIENT_Login(ipAddress, port, userName, password, out netDeviceInfo, out error);
            if (loginId == 0)
            {
                var errorMessage = GetLoginErrorMessage(error);
                switch (error)
                {
                    case 1:
                    case 2:
                        throw new GarvolixVssSdkWrapperAuthenticationException(errorMessage, Vendors.Dahua, 0);

                    case 3:
                    case 8:
                    case 9:
                        throw new GarvolixVssSdkWrapperNetworkException(errorMessage, Vendors.Dahua, 0);

                    default:
                        throw new GarvolixVssSdkWrapperException(errorMessage, Vendors.Dahua, 0);
                }
            }
            return loginId;
        }

        /// <summary>
        /// Maps a login error code to a localized message. 0 gives null, 1 to 7 and 10 each have
        /// their own resource, and 8 and 9 share the connection-failed text. Any other value,
        /// negatives included, gets the not-described text.
        /// </summary>
        public static string GetLoginErrorMessage(int error)
        {
            switch (error)
            {
                case 0: return null;
                case 1: return Resources.SunellClient_WrongPassword;
                case 2: return Resources.SunellClient_userNameDoesNotExist;
                case 3: return Resources.DhClient_ResponseTimeout;
                case 4: return Resources.DhClient_AccountAlreadySignedAccount;
                case 5: return Resources.SunellClient_AccountBlocked;
                case 6: return Resources.DhClient_AccountBlackList;
                case 7: return Resources.DhClient_InsufficientResources;
                case 8:
                case 9: return Resources.DhClient_ConnectionFailed;
                case 10: return Resources.DhClient_MaximumNumberConnectionsExceeded;

                default:
                    return Resources.DhClient_ErrorCodeNotDescribed;
            }
        }

        /// <summary>
        /// Starts a login by passing cbHaveLogin to native code, with zero for the capability
        /// argument and a null parameter pointer. A zero return raises the last native error. A
        /// nonzero handle is returned and can later be given to StopLogin.
        /// </summary>
        public static int StartLogin(string ipAddress, ushort port, string userName, string password, FHaveLogin cbHaveLogin)
        {
            var loginId = CLIENT_StartLogin(ipAddress, port, userName, password, 0, IntPtr.Zero, cbHaveLogin, IntPtr.Zero);
            if (loginId == 0)
            {
                throw GetLastException();
            }
            return loginId;
        }

        /// <summary>
        /// Takes a handle from StartLogin; a false return raises the last native error.
        /// </summary>
        public static void StopLogin(int loginId)
        {
            if (!CLIENT_StopLogin(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Closes a login handle from Login or StartLogin; a false return raises the last native
        /// error.
        /// </summary>
        public static void Logout(int loginId)
        {
            if (!CLIENT_Logout(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Starts a device search, handing cbSearchDevices to native code. A null localIp is
        /// forwarded as a null string pointer. A zero handle raises the last error; a nonzero one
        /// is later passed to StopSearchDevices.
        /// </summary>
        public static int StartSearchDevices(FSearchDevices cbSearchDevices, string localIp = null)
        {
            var searchHandle = CLIENT_StartSearchDevices(cbSearchDevices, IntPtr.Zero, localIp);
            if (searchHandle == 0)
            {
                throw GetLastException();
            }
            return searchHandle;
        }

        public static void StopSearchDevices(int searchHandle)
        {
            if (!CLIENT_StopSearchDevices(searchHandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// error is passed to native code by reference, but a false result still raises the
        /// exception from GetLastException, not one built from error. The local-IP and reserved
        /// pointers are always zero.
        /// </summary>
        public static void ModifyDevice(DeviceNetInfoEx deviceNetInfoEx, uint waitTime, ref int error)
        {
            if (!CLIENT_ModifyDevice(deviceNetInfoEx, waitTime, ref error, IntPtr.Zero, IntPtr.Zero))
                 throw GetLastException();
        }

        /// <summary>
        /// Creates an empty definition object, passes it to the native call with the import's
        /// default wait, and returns it only on success.
        /// </summary>
        public static DhProductionDefinition QueryProductionDefinition(int loginId)
        {
            DhProductionDefinition dhProductionDefinition = new DhProductionDefinition();
            if (!CLIENT_QueryProductionDefinition(loginId, dhProductionDefinition))
            {
                throw GetLastException();
            }
            return dhProductionDefinition;
        }

        /// <summary>
        /// Forwards a caller-owned unmanaged buffer and returns the byte count the native side
        /// reports. The wrapper neither allocates nor frees the buffer, so the caller owns it and
        /// must make it at least bufferSize bytes.
        /// </summary>
        public static int QuerySystemInfo(int loginId, SystemAbilityTypes systemAbilityType, IntPtr buffer, int bufferSize, int waitTime = 1000)
        {
            int returnedSize;
            if (!CLIENT_QuerySystemInfo(loginId, systemAbilityType, buffer, bufferSize, out returnedSize, waitTime))
            {
                throw GetLastException();
            }
            return returnedSize;
        }

        /// <summary>
        /// Same pattern as QuerySystemInfo, but always with the import's default wait. Returns the
        /// length reported by the native call.
        /// </summary>
        public static int QueryDevState(int loginId, DhDevState dhDevState, IntPtr buffer, int bufferSize)
        {
            int returnedLen;
            if (!CLIENT_QueryDevState(loginId, dhDevState, buffer, bufferSize, out returnedLen))
                throw GetLastException();
            return returnedLen;
        }

        /// <summary>
        /// Reads a fixed-layout block for one channel into the caller's buffer and returns the
        /// bytes reported. The default wait of 2000 is double the one SetDevConfig uses.
        /// </summary>
        public static uint GetDevConfig(int loginId, DevConfigCommand devConfigCommand, int nChannel, IntPtr outBuffer, uint unOutBufferSize, int nWaitTime = 2000)
        {
            uint unBytesReturned;
            if (!CLIENT_GetDevConfig(loginId, devConfigCommand, nChannel, outBuffer, unOutBufferSize, out unBytesReturned, nWaitTime))
                throw GetLastException();
            return unBytesReturned;
        }

        /// <summary>
        /// Writes nInBufferSize bytes from the caller's unmanaged buffer as the block for one
        /// channel.
        /// </summary>
        public static void SetDevConfig(int loginId, DevConfigCommand devConfigCommand, int nChannel, IntPtr inBuffer, uint nInBufferSize, int nWaitTime = 1000)
        {
            if (!CLIENT_SetDevConfig(loginId, devConfigCommand, nChannel, inBuffer, nInBufferSize, nWaitTime))
                throw GetLastException();
        }

        /// <summary>
        /// Reads a string-command configuration into outBuffer, sized by its Capacity, with the
        /// 10000 wait. On failure the exception comes from GetLastException, not from error.
        /// </summary>
        public static void GetNewDevConfig(int loginId, string newDevConfigCommand, int channel, StringBuilder outBuffer, ref int error)
        {
            if (!CLIENT_GetNewDevConfig(loginId, newDevConfigCommand, channel, outBuffer, (uint)outBuffer.Capacity, ref error, WaitTimeForJsonConfiguration))
                throw GetLastException();
        }

        /// <summary>
        /// The size sent is the builder's Capacity, not its Length. A builder with Capacity 4096
        /// holding 300 characters is therefore announced as a 4096-sized buffer. error and restart
        /// are passed by reference for the native side.
        /// </summary>
        public static void SetNewDevConfig(int loginId, string newDevConfigCommand, int channel, StringBuilder inBuffer, ref int error, ref int restart)
        {
            if (!CLIENT_SetNewDevConfig(loginId, newDevConfigCommand, channel, inBuffer, (uint)inBuffer.Capacity, ref error, ref restart, WaitTimeForJsonConfiguration))
                throw GetLastException();
        }

        /// <summary>
        /// Follows the same Capacity, wait and error rules as GetNewDevConfig.
        /// </summary>
        public static void QueryNewSystemInfo(int loginId, string newDevConfigCommand, int channel, StringBuilder outBuffer, ref int error)
        {
            if (!CLIENT_QueryNewSystemInfo(loginId, newDevConfigCommand, channel, outBuffer, (uint)outBuffer.Capacity, ref error, WaitTimeForJsonConfiguration))
                throw GetLastException();
        }

        /// <summary>
        /// Unlike the other wrappers, ParseData and PacketData return the native bool instead of
        /// throwing, so the caller must check it. This one takes text from inBuffer and an
        /// unmanaged outBuffer of outBufferSize bytes, and passes returnedLength by reference.
        /// </summary>
        public static bool ParseData(string newDevConfigCommand, StringBuilder inBuffer, IntPtr outBuffer, uint outBufferSize, ref int returnedLength)
        {
            return CLIENT_ParseData(newDevConfigCommand, inBuffer, outBuffer, outBufferSize, ref returnedLength);
        }

        /// <summary>
        /// The opposite direction to ParseData. It takes unmanaged input of inBufferSize bytes and
        /// writes text into outBuffer, sized by its Capacity. Returns the native result without
        /// throwing.
        /// </summary>
        public static bool PacketData(string newDevConfigCommand, IntPtr inBuffer, uint inBufferSize, StringBuilder outBuffer)
        {
            return CLIENT_PacketData(newDevConfigCommand, inBuffer, inBufferSize, outBuffer, (uint)outBuffer.Capacity);
        }

        /// <summary>
        /// The length passed is the array's Length, so the caller sets the buffer size by how large
        /// it allocates channelNameBuf. A null array raises NullReferenceException before any
        /// native call.
        /// </summary>
        public static void QueryChannelName(int loginId, byte[] channelNameBuf, out int nChannelCount, int nWaitTime = 1000)
        {
            if (!CLIENT_QueryChannelName(loginId, channelNameBuf, channelNameBuf.Length, out nChannelCount, nWaitTime))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Opens live view of one channel into hWnd. The nonzero handle is what StopRealPlayEx,
        /// SaveRealData, StopSaveRealData and SetRealDataCallBack take; zero raises the last error.
        /// </summary>
        public static int RealPlayEx(int loginId, int channelNum, IntPtr hWnd, RealplayTypes realplayType = RealplayTypes.RealPlay)
        {
            var realplayId = CLIENT_RealPlayEx(loginId, channelNum, hWnd, realplayType);
            if (realplayId == 0)
            {
                throw GetLastException();
            }
            return realplayId;
        }

        public static void StopRealPlayEx(int playId)
        {
            // RealPlayEx never returns 0, since it throws instead. A zero handle is therefore
            // ignored here, so callers can stop a view that never opened without an exception.
            if (playId == 0) return;
            if (!CLIENT_StopRealPlayEx(playId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Records from a live-view handle to fileName; StopSaveRealData takes the same handle.
        /// </summary>
        public static void SaveRealData(int playId, string fileName)
        {
            if (!CLIENT_SaveRealData(playId, fileName))
            {
                throw GetLastException();
            }
        }

        public static void StopSaveRealData(int playId)
        {
            if (!CLIENT_StopSaveRealData(playId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Attaches a data callback to a live-view handle with zero user data. As with Init, the
        /// delegate must stay referenced while native code may call it.
        /// </summary>
        public static void SetRealDataCallBack(int playId, FRealDataCallBack cbRealDataCallBack)
        {
            if (!CLIENT_SetRealDataCallBack(playId, cbRealDataCallBack, IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Opens a record-file search between the two times and returns a handle for FindNextFile
        /// and FindClose. Search by time is off and the wait is fixed at 5000, overriding the
        /// import default of 1000.
        /// </summary>
        public static int FindFile(int loginId, int channelId, RecordFileTypes recordFileType, IntPtr cardId, NetTime timeStart, NetTime timeEnd)
        {
            var findFileId = CLIENT_FindFile(loginId, channelId, recordFileType, cardId, ref timeStart, ref timeEnd, false, 5000);
            if (findFileId == 0)
            {
                throw GetLastException();
            }
            return findFileId;
        }

        /// <summary>
        /// Reads one entry from a search handle. A native result of 1 returns true, and -1 throws
        /// an invalid-parameter operation exception with code 0. Any other value, such as 0,
        /// returns false, which lets a loop of calls end before FindClose.
        /// </summary>
        public static bool FindNextFile(int findFileId, out DhNetRecordFileInfo dhNetRecordFileInfo)
        {
            var result = CLIENT_FindNextFile(findFileId, out dhNetRecordFileInfo);
            switch (result)
            {
                case -1: throw new GarvolixVssSdkWrapperOperationException(Resources.DhClient_InvalidParameterFunction, Vendors.Dahua, 0);
                case 1: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Releases a handle from FindFile; a false return raises the last error.
        /// </summary>
        public static void FindClose(int findFileId)
        {
            if (!CLIENT_FindClose(findFileId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Fills a caller-allocated unmanaged array of entries, of size maxLen, in one call.
        /// fileCount goes by reference to the native side. Like FindFile, it waits 5000 and does
        /// not search by time.
        /// </summary>
        public static void QueryRecordFile(int loginId, int channelId, RecordFileTypes recordFileType, NetTime timeStart, NetTime timeEnd, IntPtr cardId, IntPtr recordFileInfo, int maxLen, ref int fileCount)
        {
            if (!CLIENT_QueryRecordFile(loginId, channelId, recordFileType, ref timeStart, ref timeEnd, cardId, recordFileInfo, maxLen, ref fileCount, 5000, false))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Queries the record status for the given month. Callers cannot supply a card id; the
        /// wrapper always sends the empty string.
        /// </summary>
        public static void QueryRecordStatus(int loginId, int channelId, RecordFileTypes recordFileType, NetTime month, out NetRecordStatus netRecordStatus)
        {
            if (!CLIENT_QueryRecordStatus(loginId, channelId, recordFileType, ref month, string.Empty, out netRecordStatus))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Starts downloading one record entry to fileNameToSave and hands cbDownloadPosCallBack to
        /// native code with zero user data. The nonzero handle goes to StopDownload.
        /// </summary>
        public static int DownloadByRecordFile(int loginId, DhNetRecordFileInfo dhNetRecordFileInfo, string fileNameToSave, FDownloadPosCallBack cbDownloadPosCallBack)
        {
            var fileHandle = CLIENT_DownloadByRecordFile(loginId, ref dhNetRecordFileInfo, fileNameToSave, cbDownloadPosCallBack, IntPtr.Zero);
            if (fileHandle == 0)
            {
                throw GetLastException();
            }
            return fileHandle;
        }

        /// <summary>
        /// Starts a time-range download for one channel. The record-file type argument is fixed at
        /// 0 and not exposed to callers. Returns a handle for StopDownload.
        /// </summary>
        public static int DownloadByTime(int loginId, int channelId, NetTime timeStart, NetTime timeEnd, string fileNameToSave, FTimeDownloadPosCallBack cbDownloadPosCallBack)
        {
            var fileHandle = CLIENT_DownloadByTime(loginId, channelId, 0, ref timeStart, ref timeEnd, fileNameToSave, cbDownloadPosCallBack, IntPtr.Zero);
            if (fileHandle == 0)
            {
                throw GetLastException();
            }
            return fileHandle;
        }

        /// <summary>
        /// Stops a handle from either download method; a false return raises the last error.
        /// </summary>
        public static void StopDownload(int fileHandle)
        {
            if (!CLIENT_StopDownload(fileHandle))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Starts playback of one record entry into hWnd, passing both a position callback and a
        /// data callback, each with zero user data. Returns the handle that the playback control
        /// methods below take.
        /// </summary>
        public static int PlayBackByRecordFileEx(int loginId, DhNetRecordFileInfo dhNetRecordFileInfo, IntPtr hWnd, FDownloadPosCallBack cbDownloadPosCallBack, FRealDataCallBack cbRealDataCallBack)
        {
            var result = CLIENT_PlayBackByRecordFileEx(loginId, ref dhNetRecordFileInfo, hWnd, cbDownloadPosCallBack, IntPtr.Zero, cbRealDataCallBack, IntPtr.Zero);
            if (result == 0)
            {
                throw GetLastException();
            }
            return result;
        }

        /// <summary>
        /// Same as PlayBackByRecordFileEx, but selects the recording by channel and time range
        /// instead of by entry.
        /// </summary>
        public static int PlayBackByTimeEx(int loginId, int channelId, NetTime timeStart, NetTime timeEnd, IntPtr hWnd, FDownloadPosCallBack cbDownloadPosCallBack, FRealDataCallBack cbRealDataCallBack)
        {
            var result = CLIENT_PlayBackByTimeEx(loginId, channelId, ref timeStart, ref timeEnd, hWnd, cbDownloadPosCallBack, IntPtr.Zero, cbRealDataCallBack, IntPtr.Zero);
            if (result == 0)
            {
                throw GetLastException();
            }
            return result;
        }

        /// <summary>
        /// Ends a playback handle; the control methods below all take this same handle and raise
        /// the last error on failure.
        /// </summary>
        public static void StopPlayBack(int playbackId)
        {
            if (!CLIENT_StopPlayBack(playbackId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Both offsets are forwarded unchanged.
        /// </summary>
        public static void SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte)
        {
            if (!CLIENT_SeekPlayBack(playbackId, offsetTime, offsetByte))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Converts the flag to the native int: true becomes 1 and false becomes 0.
        /// </summary>
        public static void PlayBackControlDirection(int playbackId, bool backwardPlayDirection)
        {
            var param = backwardPlayDirection ? 1 : 0;
            if (!CLIENT_PlayBackControlDirection(playbackId, param))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Uses the same bool-to-int conversion: pausing sends 1 and resuming sends 0.
        /// </summary>
        public static void PausePlayBack(int playbackId, bool pausePlayback)
        {
            var param = pausePlayback ? 1 : 0;
            if (!CLIENT_PausePlayBack(playbackId, param))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// FastPlayBack, SlowPlayBack and NormalPlayBack each take only the handle.
        /// </summary>
        public static void FastPlayBack(int playbackId)
        {
            if (!CLIENT_FastPlayBack(playbackId))
            {
                throw GetLastException();
            }
        }

        public static void SlowPlayBack(int playbackId)
        {
            if (!CLIENT_SlowPlayBack(playbackId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Both frame rates are out values set by the native call.
        /// </summary>
        public static void GetFramePlayBack(int playbackId, out int fileFrameRate, out int playFrameRate)
        {
            if (!CLIENT_GetFramePlayBack(playbackId, out fileFrameRate, out playFrameRate))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Forwards the requested frame rate unchanged.
        /// </summary>
        public static void SetFramePlayBack(int playbackId, int playFrameRate)
        {
            if (!CLIENT_SetFramePlayBack(playbackId, playFrameRate))
            {
                throw GetLastException();
            }
        }

        public static void NormalPlayBack(int playbackId)
        {
            if (!CLIENT_NormalPlayBack(playbackId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// stop true is sent as 1, false as 0.
        /// </summary>
        public static void StepPlayBack(int playbackId, bool stop)
        {
            var param = stop ? 1 : 0;
            if (!CLIENT_StepPlayBack(playbackId, param))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Registers the message callback with zero user data. The delegate must stay referenced
        /// while native code may call it.
        /// </summary>
        public static void SetDvrMessCallBack(FMessCallBack cbMessage)
        {
            CLIENT_SetDVRMessCallBack(cbMessage, IntPtr.Zero);
        }

        /// <summary>
        /// Takes a login handle and raises the last error on failure; StopListen is its
        /// counterpart.
        /// </summary>
        public static void StartListenEx(int loginId)
        {
            if (!CLIENT_StartListenEx(loginId))
            {
                throw GetLastException();
            }
        }

        public static void StopListen(int loginId)
        {
            if (!CLIENT_StopListen(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Forwards the command, three integer parameters and the stop flag unchanged.
        /// </summary>
        public static void DhPtzControlEx(int loginId, int channelId, DhPtzCommands dhPtzCommand, int param1, int param2, int param3, bool stop)
        {
            if (!CLIENT_DHPTZControlEx(loginId, channelId, dhPtzCommand, param1, param2, param3, stop))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Fills the caller's unmanaged buffer and, on success, returns Marshal.SizeOf of
        /// UserManageInfoEx. That size comes from the type's layout, not from the call, so it is
        /// the same on every success.
        /// </summary>
        public static uint QueryUserInfoEx(int loginId, IntPtr userInfo)
        {
            if (!CLIENT_QueryUserInfoEx(loginId, userInfo))
            {
                throw GetLastException();
            }

            return (uint)Marshal.SizeOf(typeof(UserManageInfoEx));
        }

        /// <summary>
        /// opParam and subParam are unmanaged pointers the caller builds for the chosen operation
        /// type.
        /// </summary>
        public static void OperateUserInfoEx(int loginId, UserOperationCommands nOperateType, IntPtr opParam, IntPtr subParam)
        {
            if (!CLIENT_OperateUserInfoEx(loginId, nOperateType, opParam, subParam))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// A false return raises the last native error.
        /// </summary>
        public static void RebootDevice(int loginId)
        {
            if (!CLIENT_RebootDev(loginId))
            {
                throw GetLastException();
            }
        }

    }
}
