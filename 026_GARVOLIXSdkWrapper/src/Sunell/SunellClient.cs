/*
 * Wraps the native Sunell device SDK and a helper DLL as static methods that call each entry point
 * and convert negative return codes into typed GARVOLIX exceptions. Two handle families run
 * through it: the per-device handle from RemoteNvdInit feeds every Remote_* wrapper, and the
 * handle from CmsInit feeds every CMS_* wrapper, including device search, the online-status
 * service and the alarm center. Callbacks are handed to the SDK with a zero user-data pointer, so
 * they receive no context value from these wrappers. HttpGetRequest reports errors through the
 * same code-to-exception mapping, but reads the code from an HTTP response body.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// Holds no instance state: every member is static, and callers carry the native handles
    /// between calls themselves, pairing Init with UnInit, Open with Close and Start with Stop.
    /// </summary>
    public class SunellClient
    {
        #region DLLs

        /// <summary>
        /// Every SDK import names this one constant, so relocating or renaming the SDK DLL means
        /// editing only this value.
        /// </summary>
        private const string SunellSdkDll = @"\Dll\NvdcDll.dll";
        /// <summary>
        /// Only GetAudioAbility is imported from this helper library.
        /// </summary>
        private const string SunellSdkHelperDll = @"\Dll\GARVOLIX.SunellSdkHelper.dll";
        #endregion

        #region DLLImports
        /// <summary>
        /// Returns a negative code on failure; on success nHandle receives the device handle that
        /// all Remote_* imports take. deviceInfo is marshalled in only, so the SDK's view of it is
        /// never copied back.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Nvd_Init(out int nHandle, [In] ref DeviceInfo deviceInfo, TransferProtocol transferProtocol);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Nvd_UnInit(int nHandle);
        
        /// <summary>
        /// Unlike the other imports, this one is public and uses the default calling convention and
        /// character set, and its bool result is marshalled as a 4-byte Win32 BOOL. Callers reach
        /// it directly, with no error-code translation.
        /// </summary>
        [DllImport(SunellSdkHelperDll)]
        public static extern bool GetAudioAbility(string ip, ushort port, string username, string pass);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_Open(int nHandle);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_Close(int nHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetSystemInfo(int nHandle, InetAddr inetAddr, ref DeviceSummaryParam deviceSummaryParam, TransferProtocol transferProtocol);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetHostNetwork(int nHandle, IpProtoVersions ipProtoVersion, ref HostNetworkParam hostNetworkParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetHostNetwork(int nHandle, IpProtoVersions ipProtoVersion, [In] ref HostNetworkParam hostNetworkParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetDevicePort(int nHandle, ref DevicePortParam devicePortParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetDevicePort(int nHandle, [In] ref DevicePortParam devicePortParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetAllAVStreamParam(int nHandle, ref AllAvStreamParam allAvStreamParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetAllAVStreamParam(int nHandle, ref AllAvStreamParam allAvStreamParam);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_Init(out int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_UnInit(int cmsHandle);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcher_Start(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcherEx_Start(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcher_Stop(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcherEx_Stop(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcher_SetDeviceFilterFlag(int cmsHandle, Byte flag);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcher_SetListenAddr(int cmsHandle, [In] ref InetAddr inetAddr);

        /// <summary>
        /// Takes a raw function pointer rather than a delegate type, so the caller must produce the
        /// pointer, for example with Marshal.GetFunctionPointerForDelegate, and keep the delegate
        /// it came from reachable.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceSearcher_SetDeviceInfoCallback(int cmsHandle, IntPtr cbSearchDevices, IntPtr userData);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceOnlineService_Start(int cmsHandle);

        /// <summary>
        /// Returns void, so its wrapper has no code to check.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern void CMS_DeviceOnlineService_Stop(int cmsHandle);
                
        /// <summary>
        /// Also returns void; the InetAddr is passed by ref without [In], so it can be marshalled
        /// in both directions.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern void CMS_DeviceOnlineService_SetBroadcastListenAddr(int cmsHandle, ref InetAddr inetAddr);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceOnlineService_SetDeviceInfoCallback(int cmsHandle, FDeviceInfoCallBack cbDeviceInfoCallBack, IntPtr userData);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_DeviceOnlineService_SetDeviceStateCallback(int cmsHandle, FDeviceStateCallBack cbDeviceStateCallBack, IntPtr userData);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_SetDefaultStreamId(int nHandle, uint streamId);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_SetStreamFormat(int nHandle, SunellStreamFormat sunellStreamFormat);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_Open(int nHandle, int cameraId);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_Close(int nHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_StartAudio(int nHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_StopAudio(int nHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_Camera3_SetAVDateCallback(int nHandle, FAvData cbAvData, IntPtr userData);
        
        /// <summary>
        /// Each time field is a separate ushort pointer; GetDeviceTime points them at the fields of
        /// one TimeStruct.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetDeviceTime(int nHandle, ref ushort nYear, ref ushort nMonth, ref ushort nDay, ref ushort nHour, ref ushort nMinute, ref ushort nSecond);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetDeviceTime(int nHandle, ushort nYear, ushort nMonth, ushort nDay, ushort nHour, ushort nMinute, ushort nSecond);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetNTPParam(int nHandle, int nIpProtoVer, ref NtpParam pstNtpParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetNTPParam(int nHandle, int nIpProtoVer, ref NtpParam pstNtpParam);

        /// <summary>
        /// Marked [In, Out] so the caller's TimeZoneParam may carry input values and also receives
        /// the device's reply.
        /// </summary>
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_GetTimeZoneParam(int nHandle, [In, Out] ref TimeZoneParam pstTimeZoneParam);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int Remote_System_SetTimeZoneParam(int nHandle, [In] ref TimeZoneParam pstTimeZoneParam);
        
        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_open(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_close(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_AddDeviceInfo(int cmsHandle, ref DeviceInfoEx deviceInfoEx);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_RemoveDeviceInfo(int cmsHandle, string deviceId);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_RemoveAll(int cmsHandle);

        [DllImport(SunellSdkDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int CMS_AlarmCenter2_setAlarmCallbackExV2(int cmsHandle, FAlarmCallback fAlarmCallback, IntPtr userData);

        #endregion

        #region Constant Values

        /// <summary>
        /// DeviceStatusesListenPort and DeviceSearchResultsListenPort both hold 30003.
        /// </summary>
        private const int DeviceStatusesListenPort = 30003;
        private const int DeviceSearchResultsListenPort = 30003;

        #endregion

        #region Methods

        /// <summary>
        /// Maps an SDK return code to an exception for callers to throw. Every wrapper checks code
        /// &lt; 0 first, so the null returned for 0 never reaches a throw statement. The exception
        /// subtype sets the category callers can catch (network, authentication, operation,
        /// system). For example, -508 gives an authentication exception carrying the wrong-password
        /// resource text, Vendors.Sunell and the code -508.
        /// </summary>
        private static GarvolixVssSdkWrapperException GetLastException(int errCode)
        {
            switch (errCode)
            {
                case 0:
                    return null;

                case -204:
                    return new GarvolixVssSdkWrapperNetworkException(Resources.DhClient_ReceivingDeviceRelatedConfigFailed, Vendors.Sunell, errCode);

                case -212:
                    return new GarvolixVssSdkWrapperNetworkException(Resources.SunellClient_AnErrorOccurredWhileRetrievingData, Vendors.Sunell, errCode);

                case -213:
                    return new GarvolixVssSdkWrapperNetworkException(Resources.SunellClient_ExceedingDataLatency, Vendors.Sunell, errCode);

                case -506:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.TheDeviceDoesNotSupportFeature, Vendors.Sunell, errCode);

	            case -507:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.SunellClient_userNameDoesNotExist, Vendors.Sunell, errCode);

                case -508:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.SunellClient_WrongPassword, Vendors.Sunell, errCode);

                case -513:
                    return new GarvolixVssSdkWrapperOperationException(Resources.SunellClient_DeviceWasNotConfigured, Vendors.Sunell, errCode);

                case -515:
                    return new GarvolixVssSdkWrapperSystemException(Resources.SunellClient_AccountBlocked, Vendors.Sunell, errCode);

                case -518:
                    return new GarvolixVssSdkWrapperSystemException(Resources.SunellClient_InsufficientDeviceCapabilities, Vendors.Sunell, errCode);

                // These two cases use literal message text instead of resource strings.
                case -210:
                    return new GarvolixVssSdkWrapperOperationException("SN_ERROR_NETWORKIO_SEND_FAILED: Socket failed to send", Vendors.Sunell, errCode);
                    
                case -11:
                    return new GarvolixVssSdkWrapperSystemException("SN_ERROR_THREAD_RUNING: Thread is started", Vendors.Sunell, errCode);

                // Builds the message from two resources around the number. For -999 it is the
                // ThisExceptionCode text, then "-999", then the NotYetDocumented text, wrapped in
                // the base exception type.
                default:
                    return new GarvolixVssSdkWrapperException(Resources.SunellClient_ThisExceptionCode + errCode + Resources.SunellClient_NotYetDocumented, Vendors.Sunell, errCode);
            }
        }

        /// <summary>
        /// Opens an SDK session for one device and returns its handle. The connection is fixed to
        /// IPv4, TCP and the IPC device type, and the device ID and name are sent empty. Throws the
        /// mapped exception when the SDK returns a negative code.
        /// </summary>
        public static int RemoteNvdInit(string ipAddress, int port, string userName, string password)
        {
            // The port is narrowed to ushort. In an unchecked context, 70000 wraps to 70000 -
            // 65536 = 4464 rather than failing, so callers should pass values in 0 to 65535.
            var deviceInfo = new DeviceInfo
            {
                InetAddr = new InetAddr
                {
                    hostIP = ipAddress,
                    port = (ushort) port,
                    ipProtoVer = IpProtoVersions.Ipv4
                },
                userId = userName,
                password = password,
                deviceType = DeviceTypes.IPC,
                deviceID = String.Empty,
                deviceName = String.Empty
            };

            int nHandle;
            var lastCode = Remote_Nvd_Init(out nHandle, ref deviceInfo, TransferProtocol.Tcp);
            // Only negative codes count as failure; zero and positive results fall through to
            // returning the handle.
            if (lastCode < 0)
                throw GetLastException(lastCode);

            return nHandle;
        }

        /// <summary>
        /// Releases the handle from RemoteNvdInit; after this the handle should not be passed to
        /// any Remote_* wrapper.
        /// </summary>
        public static void RemoteNvdUnInit(int nHandle)
        {
            var lastCode = Remote_Nvd_UnInit(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }
        
        /// <summary>
        /// Opens the system channel on a handle from RemoteNvdInit. The GetSystemInfo through
        /// SetTimeZoneParam wrappers use the same handle; RemoteSystemClose undoes this call.
        /// </summary>
        public static void RemoteSystemOpen(int nHandle)
        {
            var lastCode = Remote_System_Open(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void RemoteSystemClose(int nHandle)
        {
            var lastCode = Remote_System_Close(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// inetAddr is passed to the SDK by value, while deviceSummaryParam is passed by ref and
        /// filled in place. The protocol is fixed to TCP.
        /// </summary>
        public static void GetSystemInfo(int nHandle, InetAddr inetAddr , ref DeviceSummaryParam deviceSummaryParam)
        {

            var lastCode = Remote_System_GetSystemInfo(nHandle, inetAddr, ref deviceSummaryParam, TransferProtocol.Tcp);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }


        /// <summary>
        /// Always queries IPv4 settings; the SDK writes the result into the caller's struct through
        /// the ref.
        /// </summary>
        public static void GetHostNetwork(int nHandle, ref HostNetworkParam hostNetworkParam)
        {
            var lastCode = Remote_System_GetHostNetwork(nHandle, IpProtoVersions.Ipv4, ref hostNetworkParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }
        
        /// <summary>
        /// Takes the struct by value and passes a ref to this local copy, marked [In], so the
        /// caller's struct is never altered. The IPv4 settings are the ones written.
        /// </summary>
        public static void SetHostNetwork(int nHandle, HostNetworkParam hostNetworkParam)
        {
            var lastCode = Remote_System_SetHostNetwork(nHandle, IpProtoVersions.Ipv4, ref hostNetworkParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void GetDevicePort(int nHandle, ref DevicePortParam devicePortParam)
        {
            int lastCode = Remote_System_GetDevicePort(nHandle, ref devicePortParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// The caller's struct is copied, as in SetHostNetwork, so any change the SDK makes is not
        /// seen by the caller.
        /// </summary>
        public static void SetDevicePort(int nHandle , DevicePortParam devicePortParam)
        {
            int lastCode = Remote_System_SetDevicePort(nHandle, ref devicePortParam);
            if (lastCode < 0)
                throw GetLastException(lastCode); 
        }

        public static void GetAllAvStreamParam(int nHandle, ref AllAvStreamParam allAvStreamParam)
        {
            var lastCode = Remote_System_GetAllAVStreamParam(nHandle, ref allAvStreamParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Unlike the other setters, this one takes the struct by ref, and the import lacks [In],
        /// so values the SDK writes back during the set can appear in the caller's struct.
        /// </summary>
        public static void SetAllAvStreamParam(int nHandle, ref AllAvStreamParam allAvStreamParam)
        {
            var lastCode = Remote_System_SetAllAVStreamParam(nHandle, ref allAvStreamParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Creates the CMS context whose handle every CMS_* wrapper below takes; CmsUnInit releases
        /// it.
        /// </summary>
        public static int CmsInit()
        {
            int cmsHandle;
            int lastCode = CMS_Init(out cmsHandle);

            if (lastCode < 0)
                throw GetLastException(lastCode);

            return cmsHandle;
        }
        
        public static void CmsUnInit(int cmsHandle)
        {
            int lastCode = CMS_UnInit(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }
        
        /// <summary>
        /// The plain and Ex searchers have separate start and stop calls; stop the same variant
        /// that was started.
        /// </summary>
        public static void DeviceSearcherStart(int cmsHandle)
        {
            int lastCode = CMS_DeviceSearcher_Start(cmsHandle);

            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void DeviceSearcherExStart(int cmsHandle)
        {
            int lastCode = CMS_DeviceSearcherEx_Start(cmsHandle);

            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void DeviceSearcherStop(int cmsHandle)
        {
            int lastCode = CMS_DeviceSearcher_Stop(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void DeviceSearcherExStop(int cmsHandle)
        {
            int lastCode = CMS_DeviceSearcherEx_Stop(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// The flag byte is passed to the SDK unchanged; its meaning is defined by the SDK.
        /// </summary>
        public static void DeviceSearcherSetDeviceFilterFlag(int cmsHandle, Byte flag)
        {
            int lastCode = CMS_DeviceSearcher_SetDeviceFilterFlag(cmsHandle, flag);

            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Sets the local address for receiving search replies. The port is always 30003 and the
        /// protocol IPv4; only the host IP comes from the caller.
        /// </summary>
        public static void DeviceSearcherSetListenAddr(int cmsHandle, string ipAddress)
        {
            var inetAddr = new InetAddr
            {
                hostIP = ipAddress,
                port = DeviceSearchResultsListenPort,
                ipProtoVer = IpProtoVersions.Ipv4
            };

            int lastCode = CMS_DeviceSearcher_SetListenAddr(cmsHandle, ref inetAddr);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Expects a native function pointer. The delegate behind it must stay referenced by the
        /// caller for as long as the searcher can report devices, because a raw pointer does not
        /// keep the delegate alive for the garbage collector.
        /// </summary>
        public static void DeviceSearcherSetDeviceInfoCallback(int cmsHandle, IntPtr cbSearchDevices)
        {
            int lastCode = CMS_DeviceSearcher_SetDeviceInfoCallback(cmsHandle, cbSearchDevices, IntPtr.Zero);

                if (lastCode < 0)
            throw GetLastException(lastCode);
        }


        /// <summary>
        /// Starts the device online service; DeviceOnlineServiceStop ends it.
        /// </summary>
        public static void DeviceOnlineServiceStart(int cmsHandle)
        {
            int lastCode = CMS_DeviceOnlineService_Start(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Performs no error check, because the native stop returns nothing.
        /// </summary>
        public static void DeviceOnlineServiceStop(int cmsHandle)
        {
            CMS_DeviceOnlineService_Stop(cmsHandle);
        }

        /// <summary>
        /// Uses the same fixed port 30003 and IPv4 as the searcher listen address. Failures cannot
        /// be detected here because the native call returns void.
        /// </summary>
        public static void DeviceOnlineServiceSetBroadcastListenAddr(int cmsHandle, string ipAddress)
        {
            var inetAddr = new InetAddr
            {
                hostIP = ipAddress,
                port = DeviceSearchResultsListenPort,
                ipProtoVer = IpProtoVersions.Ipv4
            };

            CMS_DeviceOnlineService_SetBroadcastListenAddr(cmsHandle, ref inetAddr);
        }

        /// <summary>
        /// The delegate is marshalled to a function pointer for the SDK. The caller must hold a
        /// reference to cbDeviceInfoCallBack for as long as the service runs; otherwise the
        /// delegate can be collected while native code still calls it.
        /// </summary>
        public static void DeviceOnlineServiceSetDeviceInfoCallback(int cmsHandle, FDeviceInfoCallBack cbDeviceInfoCallBack)
        {
            int lastCode = CMS_DeviceOnlineService_SetDeviceInfoCallback(cmsHandle, cbDeviceInfoCallBack, IntPtr.Zero);

            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Has the same lifetime rule as the device-info callback: keep the delegate referenced
        /// while the service can report state changes.
        /// </summary>
        public static void DeviceOnlineServiceSetDeviceStateCallback(int cmsHandle, FDeviceStateCallBack cbDeviceStateCallBack)
        {
            int lastCode = CMS_DeviceOnlineService_SetDeviceStateCallback(cmsHandle, cbDeviceStateCallBack, IntPtr.Zero);

            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Operates on the device handle from RemoteNvdInit, like the other Camera3 wrappers.
        /// </summary>
        public static void RemoteCamera3SetDefaultStreamId(int nHandle, uint streamId)
        {
            int lastCode = Remote_Camera3_SetDefaultStreamId(nHandle, streamId);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void RemoteCamera3SetStreamFormat(int nHandle, SunellStreamFormat sunellStreamFormat)
        {
            var lastCode = Remote_Camera3_SetStreamFormat(nHandle, sunellStreamFormat);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Opens the camera channel identified by cameraId on the device handle; RemoteCamera3Close
        /// undoes this call.
        /// </summary>
        public static void RemoteCamera3Open(int nHandle, int cameraId)
        {
            var lastCode = Remote_Camera3_Open(nHandle, cameraId);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void RemoteCamera3Close(int nHandle)
        {
            var lastCode = Remote_Camera3_Close(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Audio start and stop are separate calls on the same device handle and do not open or
        /// close the camera.
        /// </summary>
        public static void RemoteCamera3StartAudio(int nHandle)
        {
            var lastCode = Remote_Camera3_StartAudio(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void RemoteCamera3StopAudio(int nHandle)
        {
            var lastCode = Remote_Camera3_StopAudio(nHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Registers the delegate that receives audio and video data with a zero user-data pointer.
        /// The caller must keep cbAvData referenced for as long as data can arrive.
        /// </summary>
        public static void RemoteCamera3SetAvDateCallback(int nHandle, FAvData cbAvData)
        {
            var lastCode = Remote_Camera3_SetAVDateCallback(nHandle, cbAvData, IntPtr.Zero);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Passes refs to the six ushort fields of the caller's TimeStruct, so the SDK writes year,
        /// month, day, hour, minute and second directly into the caller's struct.
        /// </summary>
        public static void GetDeviceTime(int nHandle, ref TimeStruct pstTimeStruct)
        {
            int lastCode = Remote_System_GetDeviceTime(nHandle, ref pstTimeStruct.nYear, ref pstTimeStruct.nMonth, ref pstTimeStruct.nDay, ref pstTimeStruct.nHour, ref pstTimeStruct.nMinute, ref pstTimeStruct.nSecond);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Sends the six fields by value; the caller's struct is only read.
        /// </summary>
        public static void SetDeviceTime(int nHandle, TimeStruct pstTimeStruct)
        {
            int lastCode = Remote_System_SetDeviceTime(nHandle, pstTimeStruct.nYear, pstTimeStruct.nMonth, pstTimeStruct.nDay, pstTimeStruct.nHour, pstTimeStruct.nMinute, pstTimeStruct.nSecond);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }


        /// <summary>
        /// The protocol version argument is read from the struct before the call, so callers must
        /// set ipProtoVer on pstNtpParam first to choose which NTP settings are fetched. The enum
        /// is cast to its int value for the SDK.
        /// </summary>
        public static void GetNtpParam(int nHandle, ref NtpParam pstNtpParam)
        {
            var ipProtoVer = (int)pstNtpParam.ipProtoVer;

            int lastCode = Remote_System_GetNTPParam(nHandle, ipProtoVer, ref pstNtpParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// As in GetNtpParam, the struct's own ipProtoVer selects the protocol version. The struct
        /// is a copy, so the caller's value is not modified.
        /// </summary>
        public static void SetNtpParam(int nHandle, NtpParam pstNtpParam)
        {
            var ipProtoVer = (int)pstNtpParam.ipProtoVer;

            int lastCode = Remote_System_SetNTPParam(nHandle, ipProtoVer, ref pstNtpParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// The struct is marshalled both ways, so fields set before the call are sent and the
        /// device's time-zone settings are copied back.
        /// </summary>
        public static void GetTimeZoneParam(int nHandle, ref TimeZoneParam pstTimeZoneParam)
        {
            int lastCode = Remote_System_GetTimeZoneParam(nHandle, ref pstTimeZoneParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Passes a ref to the local copy, marked [In], so only the values are sent and the
        /// caller's struct is untouched.
        /// </summary>
        public static void SetTimeZoneParam(int nHandle, TimeZoneParam pstTimeZoneParam)
        {
            int lastCode = Remote_System_SetTimeZoneParam(nHandle, ref pstTimeZoneParam);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }


        /// <summary>
        /// Sends an HTTP GET and treats any response body containing "OK" as success. Otherwise the
        /// text after the first '=' is parsed as an SDK error code and thrown through
        /// GetLastException.
        /// </summary>
        public static void HttpGetRequest(Uri uri)
        {

            // ServicePointManager settings are static, so these two lines change behaviour for
            // every later request the process makes, not only this one.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.CheckCertificateRevocationList = false;

            var webRequest = WebRequest.Create(uri);
            webRequest.Method = "GET";
            // Setting Proxy to null sends the request directly, bypassing any system default
            // proxy.
            webRequest.Proxy = null;

            var re = new StringBuilder();

            // GetResponse throws a WebException for HTTP error statuses, so those never reach the
            // code parsing below.
            using (var webResponse = webRequest.GetResponse())
            {
                using (var stream = new StreamReader(webResponse.GetResponseStream()))
                {
                    re.Append(stream.ReadToEnd());
                }

            }
            // Contains is case-sensitive and matches anywhere in the body, so any body with "OK"
            // in it counts as success.
            if (re.ToString().Contains("OK"))
                return;

            // For a body "result=-508", Split gives ["result", "-508"], arr[1] is "-508", and the
            // method throws the wrong-password authentication exception. A body with no '=' leaves
            // arr with one element, so arr[1] throws IndexOutOfRangeException.
            var arr = re.ToString().Split('=');
            // Convert.ToInt32 throws FormatException if the text after '=' is not a whole number,
            // for example "-508\r\n" with extra text after the digits.
            var lastCode = Convert.ToInt32(arr[1]);

            // A parsed code of 0 makes GetLastException return null, and throwing null raises
            // NullReferenceException.
            throw GetLastException(lastCode);
        }

        /// <summary>
        /// Opens the alarm center on a CMS handle from CmsInit; AlarmCenter2Close undoes this call.
        /// Devices and the alarm callback are registered on the same handle.
        /// </summary>
        public static void AlarmCenter2Open(int cmsHandle)
        {
            int lastCode = CMS_AlarmCenter2_open(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        public static void AlarmCenter2Close(int cmsHandle)
        {
            int lastCode = CMS_AlarmCenter2_close(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// The DeviceInfoEx is copied and a ref to the copy is passed, so nothing the SDK writes
        /// reaches the caller.
        /// </summary>
        public static void AlarmCenter2AddDeviceInfo(int cmsHandle, DeviceInfoEx deviceInfoEx)
        {
            int lastCode = CMS_AlarmCenter2_AddDeviceInfo(cmsHandle, ref deviceInfoEx);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// deviceId is marshalled as an ANSI string because of the import's CharSet.Ansi, so
        /// characters outside the ANSI code page may not survive.
        /// </summary>
        public static void AlarmCenter2RemoveDeviceInfo(int cmsHandle, string deviceId)
        {
            var lastCode = CMS_AlarmCenter2_RemoveDeviceInfo(cmsHandle, deviceId);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Removes every device registered through AlarmCenter2AddDeviceInfo on this CMS handle.
        /// </summary>
        public static void AlarmCenter2RemoveAll(int cmsHandle)
        {
            int lastCode = CMS_AlarmCenter2_RemoveAll(cmsHandle);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        /// <summary>
        /// Registers the alarm delegate with a zero user-data pointer. As with the other delegate
        /// callbacks, the caller must keep fAlarmCallback referenced for as long as alarms can be
        /// delivered.
        /// </summary>
        public static void AlarmCenter2_setAlarmCallbackExV2(int cmsHandle, FAlarmCallback fAlarmCallback)
        {
            int lastCode = CMS_AlarmCenter2_setAlarmCallbackExV2(cmsHandle, fAlarmCallback, IntPtr.Zero);
            if (lastCode < 0)
                throw GetLastException(lastCode);
        }

        #endregion
    }
 }
