using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// The h264 dvr time struct
    /// </summary>
    /// 
    public struct H264DvrTime
    {
        /// <summary>The dw year</summary>
        public int dwYear;
        /// <summary>The dw month</summary>
        public int dwMonth;
        /// <summary>The dw day</summary>
        public int dwDay;
        /// <summary>The dw hour</summary>
        public int dwHour;
        /// <summary>The dw minute</summary>
        public int dwMinute;
        /// <summary>The dw second</summary>
        public int dwSecond;

        /// <summary>
        /// Performs an explicit conversion from <see cref="System.DateTime"/> to <see cref="H264DvrTime"/>.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator H264DvrTime(DateTime dateTime)
        {
            // Milliseconds are dropped, so converting a time with 12:00:00.750 and back gives
            // 12:00:00.000.
            return new H264DvrTime
            {
                dwYear = dateTime.Year,
                dwMonth = dateTime.Month,
                dwDay = dateTime.Day,
                dwHour = dateTime.Hour,
                dwMinute = dateTime.Minute,
                dwSecond = dateTime.Second
            };
        }

        /// <summary>
        /// Performs an explicit conversion from <see cref="H264DvrTime"/> to <see cref="System.DateTime"/>.
        /// </summary>
        /// <param name="dvrTime"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator DateTime(H264DvrTime dvrTime)
        {
            // Throws ArgumentOutOfRangeException when a field is out of range, including a default
            // struct with all fields at zero.
            return new DateTime(dvrTime.dwYear, dvrTime.dwMonth, dvrTime.dwDay, dvrTime.dwHour, dvrTime.dwMinute, dvrTime.dwSecond);
        }
    }

    /// <summary>
    /// The op right struct
    /// </summary>
    /// 
    public struct OprRight
    {
        /// <summary>The name</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] name;

        /// <summary>Initializes a new instance of the <see cref="OprRight"/> structure.</summary>
        /// <param name="value">The value.</param>
        public OprRight(string value)
        {
            // The array is always 32 chars so it matches the SizeConst of the marshalled field;
            // unused slots stay '\0'.
            name = new char[32];

            // A null value leaves the name as 32 zero chars.
            if (value != null)
            {
                // A value longer than 32 chars throws IndexOutOfRangeException, and one of exactly
                // 32 chars leaves no terminating zero.
                for (var i = 0; i < value.Length; i++)
                {
                    name[i] = value[i];
                }
            }
        }
    }

    /// <summary>
    /// The config ip address struct
    /// </summary>
    /// 
    public struct ConfigIpAddress
    {
        /// <summary>The c</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] c;

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var returnString = new StringBuilder();

            for (var i = 0; i < c.Length; i++)
            {
                returnString.Append(c[i]);

                // No dot follows the last byte.
                if (i != c.Length - 1)
                {
                    returnString.Append(".");
                }
            }

            return returnString.ToString();
        }
    }

    /// <summary>
    /// The fixed size string struct
    /// </summary>
    /// 
    public struct FixedSizeString
    {
        /// <summary>The string</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] str;

        /// <summary>Initializes a new instance of the <see cref="FixedSizeString"/> structure.</summary>
        /// <param name="inputString">The input string.</param>
        public FixedSizeString(string inputString)
        {
            // Sized to the 64-char SizeConst; unused slots stay '\0'.
            str = new char[64];

            // A null input throws NullReferenceException, and input longer than 64 chars throws
            // IndexOutOfRangeException.
            var inputChars = inputString.ToCharArray();
            for (var i = 0; i < inputChars.Length; i++)
            {
                str[i] = inputChars[i];
            }
        }
    }

    /// <summary>
    /// The sdk system time struct
    /// </summary>
    [Serializable]
    public struct SdkSystemTime
    {
        /// <summary>The year</summary>
        public int year;
        /// <summary>The month</summary>
        public int month;
        /// <summary>The day</summary>
        public int day;
        /// <summary>The wday</summary>
        public int wday;
        /// <summary>The hour</summary>
        public int hour;
        /// <summary>The minute</summary>
        public int minute;
        /// <summary>The second</summary>
        public int second;
        /// <summary>The is DST</summary>
        public int isdst;

        /// <summary>
        /// Performs an explicit conversion from <see cref="SdkSystemTime"/> to <see cref="System.DateTime"/>.
        /// </summary>
        /// <param name="systemTime"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator DateTime(SdkSystemTime systemTime)
        {
            // wday and isdst are ignored. All-zero fields throw ArgumentOutOfRangeException.
            return new DateTime(systemTime.year, systemTime.month, systemTime.day, systemTime.hour, systemTime.minute, systemTime.second);
        }

        /// <summary>
        /// Performs an explicit conversion from <see cref="System.DateTime"/> to <see cref="SdkSystemTime"/>.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator SdkSystemTime(DateTime dateTime)
        {
            // wday and isdst stay zero whatever the DateTime is, and milliseconds are dropped.
            return new SdkSystemTime { year = dateTime.Year, month = dateTime.Month, day = dateTime.Day, hour = dateTime.Hour, minute = dateTime.Minute, second = dateTime.Second };
        }
    }

    /// <summary>
    /// The user info struct
    /// </summary>
    /// 
    public struct UserInfo
    {

        /// <summary>The right number</summary>
        /// 
        public int rigthNum;

        /// <summary>The rights</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public OprRight[] rights;

        /// <summary>The groupname</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] Groupname;

        /// <summary>The memo</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] memo;

        /// <summary>The name</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] name;

        /// <summary>The password</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] passWord;

        /// <summary>The reserved</summary>
        public byte reserved;

        /// <summary>The shareable</summary>
        public byte shareable;

        /// <summary>Initializes a new instance of the <see cref="UserInfo"/> structure.</summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="description">The description.</param>
        public UserInfo(string userName, string password, string groupName, string description)
        {
            // Every array gets its full SizeConst length so the struct marshals at a fixed size.
            name = new char[32];
            passWord = new char[32];
            rights = new OprRight[200];

            // All 200 rights are filled with empty 32-char names, so none of the slots is a null
            // array when marshalled.
            for (var i = 0; i < rights.Length; i++)
            {
                rights[i] = new OprRight(String.Empty);
            }

            memo = new char[32];
            Groupname = new char[32];
            reserved = 0;
            // No rights are counted, although all 200 slots exist.
            rigthNum = 0;
            shareable = 0;

            // None of the four strings may be null or longer than 32 chars; either case throws
            // before the struct is complete.
            for (var i = 0; i < userName.Length; i++)
            {
                name[i] = userName[i];
            }

            for (var i = 0; i < password.Length; i++)
            {
                passWord[i] = password[i];
            }

            for (var i = 0; i < groupName.Length; i++)
            {
                Groupname[i] = groupName[i];
            }

            for (var i = 0; i < description.Length; i++)
            {
                memo[i] = description[i];
            }
        }
    }

    /// <summary>
    /// GARVOLIX implementation of XM DVR API
    /// </summary>
    public sealed class XmClient
    {
        /// <summary>The play sdk</summary>
        const string PlaySdk = @"\Dll\H264Play.dll";
        /// <summary>The net sdk</summary>
        const string NetSdk = @"\Dll\NetSdk.dll";
        /// <summary>The MD5 helper</summary>
        const string MD5Helper = @"\Dll\GARVOLIX.XmMD5Helper.dll";

        /// <summary>The search time</summary>
        private const int SearchTime = 5000;
        /// <summary>The wait time</summary>
        private const int WaitTime = 10000;

        /// <summary>
        /// Gets the escape code of the last error code value
        /// </summary>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetLastError();

        /// <summary>
        /// It’s called to initialize SDK resource such as memory, list and thread. The whole program only calls once.
        /// </summary>
        /// <param name="cbDisConnect">Disconnect callback function.</param>
        /// <param name="dwUser">User parameter.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_Init(fDisConnect cbDisConnect, uint dwUser);
        /// <summary>
        /// Sets the timeout and retried time of network connection.
        /// </summary>
        /// <param name="nWaitTime">Connection timeout</param>
        /// <param name="nTryTimes">Retried times </param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_SetConnectTime(int nWaitTime, int nTryTimes);
        /// <summary>
        /// This interface clears all SDK resources applied on API (undoing of H264DVRInit) and it’s usually called when exiting. When this API is called, device login API shall be called for error.
        /// </summary>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern void H264_DVR_Cleanup();
        /// <summary>
        /// Searches device information on LAN. Device, PC and user shall be located at same LAN and broadcast is used to receive device response.
        /// </summary>
        /// <param name="szBuf">A buffer receiving device and returning result. One structure named CONFIG_NET_COMMON_V2 (Network Common CFG) is used to reflect searching information of single host. The retLen value shall go with this structure.</param>
        /// <param name="nBufLen">Buffer size.</param>
        /// <param name="pRetLen">Available buffer size filled by SDK.</param>
        /// <param name="nSearchTime">Searching time accounts for ms. The suggested value shall over 3000ms .</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_SearchDevice(IntPtr szBuf, int nBufLen, out int pRetLen, int nSearchTime);
        /// <summary>
        /// You shall login device prior to various operation on device. This interface also contains initialization step.
        /// </summary>
        /// <param name="sDVRIP">DVR IP address.</param>
        /// <param name="wDVRPort">Device TCP port No. 
        /// Default value: 34567 .</param>
        /// <param name="sUserName">Username to login. </param>
        /// <param name="sPassword">Password to login.</param>
        /// <param name="lpDeviceInfo">Output device property pointer.</param>
        /// <param name="error">Error return code.</param>
        /// <param name="socketType">Network connection mode.  0 : TCP ,
        /// 1 : UDP.</param>
        /// <returns></returns>
        [DllImport(NetSdk, CharSet = CharSet.Ansi)]
        private static extern int H264_DVR_Login(StringBuilder sDVRIP, ushort wDVRPort, StringBuilder sUserName, StringBuilder sPassword, ref H264DvrDeviceInfo lpDeviceInfo, out int error, int socketType = 0);
        /// <summary>
        /// Closes device connection.
        /// </summary>
        /// <param name="lLoginID">Return value of H264DVRLogin.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_Logout(int lLoginID);
        /// <summary>
        /// Gets device local setting like network, alarm, time and encode configuration.
        /// </summary>
        /// <param name="lLoginID">Return value of H264DVRLogin.</param>
        /// <param name="dwCommand">Command option. Lower 24 bits is command No.. 
        /// CFG_CMD_OPEN_CHANNEL means file opening package. </param>
        /// <param name="nChannelNO">Channel No. Counts since 0.</param>
        /// <param name="lpOutBuffer">Output buffer pointer.
        /// Different commands correspond to different data structures. They are CFG_CMD_GENERAL, CFG_CMD_ENCODE, CFG_CMD_RECORD, CFG_CMD_PREVIEW, CFG_CMD_NET, CFG_CMD_VS , CFG_CMD_COM, CFG_CMD_DECODE, CFG_CMD_485DECODER, CFG_CMD_TV , CFG_CMD_RECORD, CFG_CMD_ALARM, CFG_CMD_INPUT.</param>
        /// <param name="dwOutBufferSize">Output buffer size.</param>
        /// <param name="lpBytesReturned">Returns data receiving actual size.</param>
        /// <param name="waittime">Command wait time</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetDevConfig(int lLoginID, SdkConfigType dwCommand, int nChannelNO, IntPtr lpOutBuffer, uint dwOutBufferSize, out uint lpBytesReturned, int waittime = 1000);
        /// <summary>
        /// Sets device local setting including network, alarm, time and encode configuring.
        /// </summary>
        /// <param name="lLoginID">Return value of H264DVRLogin.</param>
        /// <param name="dwCommand">Command option. Lower 24 bits is command number.</param>
        /// <param name="nChannelNO">Channel number counts since 0.</param>
        /// <param name="lpInBuffer">Input buffer pointer. Different commands match different data structures. Main types are as below: CFG_CMD_GENERAL, CFG_CMD_ENCODE, CFG_CMD_RECORD, CFG_CMD_PREVIEW, CFG_CMD_NET, CFG_CMD_VS, CFG_CMD_COM, CFG_CMD_DECODE, CFG_CMD_485DECODER, CFG_CMD_TV, CFG_CMD_RECORD, CFG_CMD_ALARM, CFG_CMD_INPUT.</param>
        /// <param name="dwInBufferSize">Input buffer size.</param>
        /// <param name="waittime">Command wait time.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_SetDevConfig(int lLoginID, SdkConfigType dwCommand, int nChannelNO, IntPtr lpInBuffer, uint dwInBufferSize, int waittime = 1000);
        /// <summary>
        /// Start real monitoring, before call this function, H264_DVR_Login must be called to login successfully.
        /// </summary>
        /// <param name="lLoginID">Return value of Login</param>
        /// <param name="lpClientInfo">Preview parameters</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_RealPlay(int lLoginID, ref H264DvrClientinfo lpClientInfo);
        /// <summary>
        /// Stop real play.
        /// </summary>
        /// <param name="lRealHandle">Return value of H264_DVR_RealPlay</param>
        /// <param name="hWnd">This parameter must be null</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_StopRealPlay(int lRealHandle, IntPtr hWnd);
        /// <summary>
        /// Set callback function of real play data.
        /// </summary>
        /// <param name="lRealHandle">Return value of H264_DVR_RealPlay</param>
        /// <param name="cbRealData">Callback function of data stream</param>
        /// <param name="dwUser">User-defined data</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_SetRealDataCallBack(int lRealHandle, fRealDataCallBack cbRealData, int dwUser);
        /// <summary>
        /// Cancel callback function of read play data.
        /// </summary>
        /// <param name="lRealHandle">Return value of H264_DVR_RealPlay</param>
        /// <param name="cbRealData">Callback function of data stream</param>
        /// <param name="dwUser">User-defined data</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_DelRealDataCallBack(int lRealHandle, fRealDataCallBack cbRealData, int dwUser);
        /// <summary>
        /// Search video file in DVR via its time information.
        /// </summary>
        /// <param name="lLoginID">Return value of H264_DVR_Login</param>
        /// <param name="lpFindInfo">Search parameters</param>
        /// <param name="lpFileData">File information array pointer. MAX_SERACH_RESULTCOUNT shall be defined while user memory distribution.</param>
        /// <param name="waittime"></param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_FindFileByTime(int lLoginID, ref SdkSearchByTime lpFindInfo, ref SdkSearchByTimeResult lpFileData, int waittime = 10000);
        /// <summary>
        /// Declare a file search function to search file in DVR.
        /// </summary>
        /// <param name="lLoginID">Return value of Login functions.</param>
        /// <param name="lpFindInfo">Search parameters</param>
        /// <param name="lpFileData">File information array pointer. Search count must match lMaxCount value.</param>
        /// <param name="lMaxCount">The maximum value of file list to search , shall match file array built by lpFileData.</param>
        /// <param name="findcount"></param>
        /// <param name="waittime"></param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_FindFile(int lLoginID, ref H264DvrFindinfo lpFindInfo, IntPtr lpFileData, int lMaxCount, out int findcount, int waittime = 10000);
        /// <summary>
        /// File playback by file name.
        /// </summary>
        /// <param name="lLoginID">Return value of H264_DVR_Login</param>
        /// <param name="sPlayBackFile">File information to play back</param>
        /// <param name="cbDownLoadPos">File play back progress call back function</param>
        /// <param name="fDownLoadDataCallBack">Call back function of playback data stream,need calling H264_DVR_PlayBackControl</param>
        /// <param name="dwDataUser">User-defined parameter</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_PlayBackByName(int lLoginID, ref H264DvrFileData sPlayBackFile, fDownLoadPosCallBack cbDownLoadPos, fRealDataCallBack fDownLoadDataCallBack, int dwDataUser);
        /// <summary>
        /// File playback by file name V2. 
        /// Different from previous API, this API transfers FILE_DATA_CALLBACK_V2 and its acquired file stream is displayed in that aspect of information. 
        /// In this case, the StartPos structure shall be singled out, thus there is little difference between this API and the API above.
        /// </summary>
        /// <param name="lLoginID">Return value of H264_DVR_Login</param>
        /// <param name="sPlayBackFile">File information to play back.</param>
        /// <param name="cbDownLoadPos">Progress feedback callback function.</param>
        /// <param name="fDownLoadDataCallBack">Callback function of data stream.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_PlayBackByName_V2(int lLoginID, ref H264DvrFileData sPlayBackFile, fDownLoadPosCallBack cbDownLoadPos, fRealDataCallBack_V2 fDownLoadDataCallBack, int dwDataUser);
        /// <summary>
        /// File playback by file time. 
        /// The sdk will play the file within the specific time. During playback, the API shall control play progress. 
        /// cbDownLoadPos is a call back function which feedbacks play progress periodically, including device number and play progress (percentage).
        /// </summary>
        /// <param name="lLoginID">Return value of login function.</param>
        /// <param name="lpFindInfo">File info to download or playback.</param>
        /// <param name="cbDownLoadPos">File playback progress callback function.</param>
        /// <param name="fDownLoadDataCallBack">Call back function of data stream.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_PlayBackByTime(int lLoginID, ref H264DvrFindinfo lpFindInfo, fDownLoadPosCallBack cbDownLoadPos, fRealDataCallBack fDownLoadDataCallBack, int dwDataUser);
        /// <summary>
        /// Playback by file time V2. 
        /// Different from the API above, this API transfers FILE_DATA_CALLBACK_V2 and its callback is displayed in that aspect of information. Besides, this API supports simultaneous download and playback. In this case, StartPos structure shall be singled out.
        /// </summary>
        /// <param name="lLoginID">Return value of Login function, DVR device ID by remote control.</param>
        /// <param name="lpFindInfo">File info to download or playback.</param>
        /// <param name="fDownLoadDataCallBack">File transmitting callback function.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <param name="cbDownLoadPos">File playback progress callback function. The default value is null.</param>
        /// <param name="dwPosUser">Transfer specific value that contains feedback value of cbDownLoadPos. It is usually File download record No. The default value is null.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_PlayBackByTime_V2(int lLoginID, ref H264DvrFindinfo lpFindInfo, fRealDataCallBack_V2 fDownLoadDataCallBack, int dwDataUser, fDownLoadPosCallBack cbDownLoadPos, int dwPosUser);
        /// <summary>
        /// Stops play back.
        /// </summary>
        /// <param name="lPlayHandle">Return value of H264_DVR_PlayBackByName function or H264_DVR_PlayBackBuTime function.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_StopPlayBack(int lPlayHandle);
        /// <summary>
        /// Controls play back record file (in the way of normal play forward, fast forward, slow play forward and pause).
        /// </summary>
        /// <param name="lPlayHandle">Return value of H264_DVR_PlayBackByName function or H264_DVR_PlayBackByTime function.</param>
        /// <param name="lControlCode">Control command.</param>
        /// <param name="lCtrlValue">Command value; Type of data received by DVR device.
        /// Fast search for moment value, type is LPRtc (refer to “struct tm”);
        /// Slow switches play speed (0-fast , 1-slower, 2-normal), type is LONG. </param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_PlayBackControl(int lPlayHandle, SdkPlayBackAction lControlCode, int lCtrlValue);
        /// <summary>
        /// Input video file name to download it. Callback function is used to feedback play progress.
        /// </summary>
        /// <param name="lLoginID">Return value of login function.</param>
        /// <param name="sPlayBackFile">File info.</param>
        /// <param name="sSavedFileName">File pointer to save data pkd.</param>
        /// <param name="cbDownLoadPos">File download progress callback function.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <param name="fDownLoadDataCallBack">Data stream callback function of file download.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetFileByName(int lLoginID, ref H264DvrFileData sPlayBackFile, StringBuilder sSavedFileName, fDownLoadPosCallBack cbDownLoadPos = null, int dwDataUser = 0, fRealDataCallBack fDownLoadDataCallBack = null);
        /// <summary>
        /// Downloads video file according to file name. Robustness progress feedback call back function is available for customer.
        /// </summary>
        /// <param name="lLoginID">Return value of H264_DVR_Login.</param>
        /// <param name="sPlayBackFile">File information structure, including file name, size, etc. </param>
        /// <param name="sSavedFileName">File pointer to save data pkd.</param>
        /// <param name="cbDownLoadPos">File download progress callback function.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <param name="fDownLoadDataCallBack">Data stream callback function of file download.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetFileByName_V2(int lLoginID, ref H264DvrFileData sPlayBackFile, StringBuilder sSavedFileName, fDownLoadPosCallBack cbDownLoadPos = null, int dwDataUser = 0, fRealDataCallBack_V2 fDownLoadDataCallBack = null);
        /// <summary>
        /// Downloads video file according to file time and supports converting into steam format. 
        /// Callback function is used to receive data stream and another call back function is used to feedback progress in real-time.
        /// </summary>
        /// <param name="lLoginID">Return value of login function.</param>
        /// <param name="lpFindInfo">File info to download or play back.</param>
        /// <param name="sSavedFileDIR">File pointer to save PKD data.</param>
        /// <param name="bMerge">Coverts it into simple stream format.</param>
        /// <param name="cbDownLoadPos">File download progress callback function.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <param name="fDownLoadDataCallBack">Data stream call back function of file download.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetFileByTime(int lLoginID, ref H264DvrFindinfo lpFindInfo, StringBuilder sSavedFileDIR, bool bMerge = false, fDownLoadPosCallBack cbDownLoadPos = null, int dwDataUser = 0, fRealDataCallBack fDownLoadDataCallBack = null);
        /// <summary>
        /// Downloads video file according to file time and supports converting into stream format. 
        /// Callback function is used to receive data stream and another callback function is used to feedback progress timely.
        /// </summary>
        /// <param name="lLoginID">Return value of login function.</param>
        /// <param name="lpFindInfo">File info to download.</param>
        /// <param name="sSavedFileDIR">File pointer to save PKD data.</param>
        /// <param name="bMerge">Coverts it into single file.</param>
        /// <param name="cbDownLoadPos">File download progress callback function.</param>
        /// <param name="dwDataUser">User-defined parameter.</param>
        /// <param name="fDownLoadDataCallBack">Data stream callback function of file download.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetFileByTime_V2(int lLoginID, ref H264DvrFindinfo lpFindInfo, StringBuilder sSavedFileDIR, bool bMerge = false, fDownLoadPosCallBack cbDownLoadPos = null, int dwDataUser = 0, fRealDataCallBack_V2 fDownLoadDataCallBack = null);
        /// <summary>
        /// Gets downloading progress.
        /// </summary>
        /// <param name="lFileHandle">Return value of H264_DVR_GetFileByName or H264_DVR_GetFileByTime.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern int H264_DVR_GetDownloadPos(int lFileHandle);
        /// <summary>
        /// Stop downloading function.
        /// </summary>
        /// <param name="lFileHandle">Return value of H264_DVR_GetFileByName, H264_DVR_GetFileByTime.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_StopGetFile(int lFileHandle);
        /// <summary>
        /// Sets Alarm callback function.
        /// </summary>
        /// <param name="cbAlarmcallback">Alarm callback function.</param>
        /// <param name="lUser">User-defined parameter.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_SetDVRMessCallBack(fMessCallBack cbAlarmcallback, uint lUser);
        /// <summary>
        /// Sets alarming status.
        /// </summary>
        /// <param name="lLoginId">Return value of login function.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_SetupAlarmChan(int lLoginId);
        /// <summary>
        /// Stop alarming its object is to call back function when alarm OCCUREs.
        /// </summary>
        /// <param name="lLoginID">Return value of login function.</param>
        /// <returns></returns>
        [DllImport(NetSdk)]
        private static extern bool H264_DVR_CloseAlarmChan(int lLoginID);
        /// <summary>
        /// Converts file format of H.264 data stream from H264Play.dll.
        /// </summary>
        /// <param name="pSourceFile">Source file to convert.</param>
        /// <param name="pDestFile">Destination file.</param>
        /// <param name="nType">Destination file format.</param>
        /// <param name="coverPosCallback">Convert progress callback function; may not be used.</param>
        /// <param name="dwUser"></param>
        /// <returns></returns>
        [DllImport(PlaySdk)]
        private static extern bool H264_PLAY_ConvertFile(string pSourceFile, string pDestFile, MediaFileType nType,
            coverFileCallBack coverPosCallback, uint dwUser);
        /// <summary>
        /// Encrypts MD5 password.
        /// </summary>
        /// <param name="strOutput">Output buffer stores data after MD5 encrypt.</param>
        /// <param name="strInput">Input buffer.</param>
        /// <returns></returns>
        [DllImport(MD5Helper)]
        private static extern void MD5Encrypt(sbyte[] strOutput, byte[] strInput);

        /// <summary>
        /// Reads the SDK's last error, so it must be called right after the failing native call,
        /// before any other SDK call on this thread overwrites it. It returns null when that code
        /// means success.
        /// </summary>
        private static GarvolixVssSdkWrapperException GetLastException()
        {
            var errorId = H264_DVR_GetLastError();
            return GetExceptionFromErrorCode(errorId);
        }

        /// <summary>
        /// Gets the exception from error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public static GarvolixVssSdkWrapperException GetExceptionFromErrorCode(int errorCode)
        {
            // If the code is not a defined value, TryParse leaves the default (0), so the switch
            // then matches whatever member of SdkRetCode has the value 0.
            SdkRetCode returnedErrorCode;
            Enum.TryParse(errorCode.ToString(), out returnedErrorCode);

            switch (returnedErrorCode)
            {
                case SdkRetCode.H264_DVR_SDK_NOTVALID:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_InvalidRequestSDK, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_ILLEGAL_PARAM:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_InvalidSDKParameter, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_NO_INIT:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_SDKNotInitialized, Vendors.XM, (int)returnedErrorCode);
                //sdk was not initialized. H264DVR_Init must be used before it. Or sdk was used after H264DVR_Cleanup

                case SdkRetCode.H264_DVR_SDK_UNINIT_ERROR:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_UninstallSDKErrors, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_SDK_TIMEOUT:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_SDKRequestTimedOut, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_SDK_MEMORY_ERROR:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_SDKMemoryError, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_SDK_NET_ERROR:
                    return new GarvolixVssSdkWrapperNetworkException(Resources.XmClient_NetworkErrorSDK, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_SDK_UNKNOWNERROR:
                    return new GarvolixVssSdkWrapperSystemException(Resources.XmClient_UnknownSDKError, Vendors.XM, (int)returnedErrorCode);

                case SdkRetCode.H264_DVR_OPT_VALIDATE_ERROR:
                    return new GarvolixVssSdkWrapperOperationException(Resources.XmClient_ValidationParameterError, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_DEV_VER_NOMATCH:
                    return new GarvolixVssSdkWrapperOperationException(Resources.XmClient_VersionMismatch, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_AUTH_TIMEOUT:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.XmClient_AuthenticationTimeoutExceeded, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_LOGIN_USER_NOEXIST:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.XmClient_UserDoesNotExist, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_PASSWORD_NOT_VALID:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.XmClient_IncorrectPassword, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_USER_LOCKED:
                    return new GarvolixVssSdkWrapperAuthenticationException(Resources.XmClient_UserBlocked, Vendors.XM, (int)returnedErrorCode);
                case SdkRetCode.H264_DVR_DECORD_FAIL:
                    return new GarvolixVssSdkWrapperOperationException(Resources.XmClient_DecodingError, Vendors.XM, (int)returnedErrorCode);

                // Success codes give no exception. A caller that throws this result after a failed
                // call whose last error reads as success would throw null, which becomes a
                // NullReferenceException.
                case SdkRetCode.H264_DVR_NOERROR:
                case SdkRetCode.H264_DVR_SUCCESS:
                    return null;

                // Codes with no specific mapping still carry the numeric code, so callers can tell
                // them apart.
                default:
                    return new GarvolixVssSdkWrapperException(Resources.ThisExceptionCode + returnedErrorCode + Resources.NotYetBeenDocumented, Vendors.XM, (int)returnedErrorCode);
            }
        }

        /// <summary>
        /// Initializes the specified cb disconnect.
        /// </summary>
        /// <param name="cbDisConnect">The cb disconnect.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void Init(fDisConnect cbDisConnect)
        {
            // Passes 0 as the user value, so the disconnect callback cannot tell one Init caller
            // from another. The delegate must stay referenced for as long as the SDK may call it.
            if (!H264_DVR_Init(cbDisConnect, 0))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Sets the connection time.
        /// </summary>
        /// <param name="waitTime">The wait time.</param>
        /// <param name="tryTimes">The try times.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SetConnectionTime(int waitTime, int tryTimes)
        {
            // waitTime is taken in the SDK's time units and passed through unchanged, without
            // checks.
            if (!H264_DVR_SetConnectTime(waitTime, tryTimes))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public static void Cleanup()
        {
            // After this call the SDK needs Init again before any other call in this class.
            H264_DVR_Cleanup();
        }

        /// <summary>
        /// Searches the device.
        /// </summary>
        /// <param name="sdkConfigNetCommonV2">The SDK configuration net common v2.</param>
        /// <param name="structSize">Size of the struct.</param>
        /// <param name="retLength">Length of the ret.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SearchDevice(IntPtr sdkConfigNetCommonV2, int structSize, out int retLength)
        {
            // The buffer must hold at least structSize bytes. The search blocks for SearchTime,
            // which is 5000 ms.
            if (!H264_DVR_SearchDevice(sdkConfigNetCommonV2, structSize, out retLength, SearchTime))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Logins the specified ip.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="port">The port.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="ipDeviceInfo">The ip device information.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int Login(StringBuilder ip, ushort port, StringBuilder userName, StringBuilder password, ref H264DvrDeviceInfo ipDeviceInfo, out int error)
        {
            // Success is judged from the out error code, not from the returned handle. The socket
            // type keeps its default of 0.
            var returnValue = H264_DVR_Login(ip, port, userName, password, ref ipDeviceInfo, out error);
            if (error != 0)
            {
                throw GetExceptionFromErrorCode(error);
            }

            return returnValue;
        }

        /// <summary>
        /// Logouts the specified login identifier.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void Logout(int loginId)
        {
            if (!H264_DVR_Logout(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Gets the device configuration.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="command">The command.</param>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="outBuffer">The out buffer.</param>
        /// <param name="outBufferSize">Size of the out buffer.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static uint GetDevConfig(int loginId, SdkConfigType command, int channelNumber, IntPtr outBuffer,
            uint outBufferSize)
        {
            uint bytesReturned;
            // Only a negative result counts as failure. Waits up to WaitTime, which is 10000 ms,
            // and bytesReturned is only meaningful on success.
            if (H264_DVR_GetDevConfig(loginId, command, channelNumber, outBuffer, outBufferSize, out bytesReturned, WaitTime) < 0)
            {
                throw GetLastException();
            }

            return bytesReturned;
        }

        /// <summary>
        /// Sets the device configuration.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="command">The command.</param>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="inBuffer">The in buffer.</param>
        /// <param name="inBufferSize">Size of the in buffer.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SetDevConfig(int loginId, SdkConfigType command, int channelNumber,
            IntPtr inBuffer, uint inBufferSize)
        {
            // Like GetDevConfig, only a negative result counts as failure, and the call waits up
            // to 10000 ms.
            if (H264_DVR_SetDevConfig(loginId, command, channelNumber, inBuffer, inBufferSize, WaitTime) < 0)
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Reals the play.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="clientInfo">The client information.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int RealPlay(int loginId, ref H264DvrClientinfo clientInfo)
        {
            var realHandle = H264_DVR_RealPlay(loginId, ref clientInfo);
            // Zero and negative handles both count as failure.
            if (realHandle <= 0)
            {
                throw GetLastException();
            }

            return realHandle;
        }

        /// <summary>
        /// Stops the real play.
        /// </summary>
        /// <param name="realHandle">The real handle.</param>
        /// <param name="hWnd">The h WND.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void StopRealPlay(int realHandle, IntPtr hWnd)
        {
            if (!H264_DVR_StopRealPlay(realHandle, hWnd))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Sets the real data call back.
        /// </summary>
        /// <param name="realHandle">The real handle.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="user">The user.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SetRealDataCallBack(int realHandle, fRealDataCallBack realDataCallBack, int user)
        {
            // The delegate must stay referenced by the caller while the stream runs, or it may be
            // collected while native code still calls it.
            if (!H264_DVR_SetRealDataCallBack(realHandle, realDataCallBack, user))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Dels the real data call back.
        /// </summary>
        /// <param name="realHandle">The real handle.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="user">The user.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void DelRealDataCallBack(int realHandle, fRealDataCallBack realDataCallBack, int user)
        {
            // The same delegate and user value as when registering should be passed.
            if (!H264_DVR_DelRealDataCallBack(realHandle, realDataCallBack, user))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Finds the file by time.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findInfo">The find information.</param>
        /// <param name="fileData">The file data.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void FindFileByTime(int loginId, ref SdkSearchByTime findInfo, ref SdkSearchByTimeResult fileData)
        {
            // Waits up to 10000 ms.
            if (!H264_DVR_FindFileByTime(loginId, ref findInfo, ref fileData, WaitTime))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Finds the file.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findInfo">The find information.</param>
        /// <param name="fileData">The file data.</param>
        /// <param name="maxFindFiles">The maximum find files.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int FindFile(int loginId, ref H264DvrFindinfo findInfo, IntPtr fileData, int maxFindFiles)
        {
            int findCount;
            // fileData must hold room for maxFindFiles results; findCount is only returned on
            // success.
            var status = H264_DVR_FindFile(loginId, ref findInfo, fileData, maxFindFiles, out findCount, WaitTime);
            if (!status)
            {
                throw GetLastException();
            }

            return findCount;
        }

        /// <summary>
        /// Plays the name of the back by.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="playBackFile">The play back file.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int PlayBackByName(int loginId, ref H264DvrFileData playBackFile, fDownLoadPosCallBack downLoadPosCallBack, fRealDataCallBack realDataCallBack, int dataUser)
        {
            var returnValue = H264_DVR_PlayBackByName(loginId, ref playBackFile, downLoadPosCallBack, realDataCallBack, dataUser);

            // Only 0 means failure here; any other value is the playback handle, to be passed to
            // StopPlayBack.
            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Plays the name of the back by.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="playBackFile">The play back file.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int PlayBackByNameV2(int loginId, ref H264DvrFileData playBackFile, fDownLoadPosCallBack downLoadPosCallBack, fRealDataCallBack_V2 realDataCallBack, int dataUser)
        {
            var returnValue = H264_DVR_PlayBackByName_V2(loginId, ref playBackFile, downLoadPosCallBack, realDataCallBack, dataUser);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Plays the name of the back by.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findinfo">The findinfo.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int PlayBackByTime(int loginId, ref H264DvrFindinfo findinfo, fDownLoadPosCallBack downLoadPosCallBack, fRealDataCallBack realDataCallBack, int dataUser)
        {
            var returnValue = H264_DVR_PlayBackByTime(loginId, ref findinfo, downLoadPosCallBack, realDataCallBack, dataUser);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Plays the back by time v2.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findinfo">The findinfo.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int PlayBackByTimeV2(int loginId, ref H264DvrFindinfo findinfo, fDownLoadPosCallBack downLoadPosCallBack, fRealDataCallBack_V2 realDataCallBack, int dataUser)
        {
            // dataUser is passed both as the data user and as the position user, so both callbacks
            // receive the same value.
            var returnValue = H264_DVR_PlayBackByTime_V2(loginId, ref findinfo, realDataCallBack, dataUser, downLoadPosCallBack, dataUser);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Stops the play back.
        /// </summary>
        /// <param name="playId">The play identifier.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void StopPlayBack(int playId)
        {
            if (!H264_DVR_StopPlayBack(playId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Plays the back control.
        /// </summary>
        /// <param name="playId">The play identifier.</param>
        /// <param name="playBackAction">The play back action.</param>
        /// <param name="contolValue">The contol value.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void PlayBackControl(int playId, SdkPlayBackAction playBackAction, int contolValue)
        {
            if (!H264_DVR_PlayBackControl(playId, playBackAction, contolValue))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Gets the name of the file by.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="playBackFile">The play back file.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int GetFileByName(int loginId, ref H264DvrFileData playBackFile, StringBuilder fileName,
            fDownLoadPosCallBack downLoadPosCallBack = null, int dataUser = 0, fRealDataCallBack realDataCallBack = null)
        {
            var returnValue = H264_DVR_GetFileByName(loginId, ref playBackFile, fileName, downLoadPosCallBack, dataUser, realDataCallBack);

            // Only 0 means failure; any other value is the download handle, used by GetDownloadPos
            // and StopGetFile.
            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the name of the file by.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="playBackFile">The play back file.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int GetFileByNameV2(int loginId, ref H264DvrFileData playBackFile, StringBuilder fileName,
            fDownLoadPosCallBack downLoadPosCallBack = null, int dataUser = 0, fRealDataCallBack_V2 realDataCallBack = null)
        {
            var returnValue = H264_DVR_GetFileByName_V2(loginId, ref playBackFile, fileName, downLoadPosCallBack, dataUser, realDataCallBack);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the file by time.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findinfo">The findinfo.</param>
        /// <param name="saveFileDir">The save file dir.</param>
        /// <param name="merge">if set to <c>true</c> [merge].</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int GetFileByTime(int loginId, ref H264DvrFindinfo findinfo, StringBuilder saveFileDir, bool merge = false,
            fDownLoadPosCallBack downLoadPosCallBack = null, int dataUser = 0, fRealDataCallBack realDataCallBack = null)
        {
            // merge defaults to false, as in the native declaration.
            var returnValue = H264_DVR_GetFileByTime(loginId, ref findinfo, saveFileDir, merge, downLoadPosCallBack, dataUser, realDataCallBack);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the file by time v2.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <param name="findinfo">The findinfo.</param>
        /// <param name="saveFileDir">The save file dir.</param>
        /// <param name="merge">if set to <c>true</c> [merge].</param>
        /// <param name="downLoadPosCallBack">The down load position call back.</param>
        /// <param name="dataUser">The data user.</param>
        /// <param name="realDataCallBack">The real data call back.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int GetFileByTimeV2(int loginId, ref H264DvrFindinfo findinfo, StringBuilder saveFileDir, bool merge = false,
            fDownLoadPosCallBack downLoadPosCallBack = null, int dataUser = 0, fRealDataCallBack_V2 realDataCallBack = null)
        {
            var returnValue = H264_DVR_GetFileByTime_V2(loginId, ref findinfo, saveFileDir, merge, downLoadPosCallBack, dataUser, realDataCallBack);

            if (returnValue == 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the download position.
        /// </summary>
        /// <param name="fileHandle">The file handle.</param>
        /// <returns></returns>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static int GetDownloadPos(int fileHandle)
        {
            var returnValue = H264_DVR_GetDownloadPos(fileHandle);

            // Only a negative result counts as failure, so 0 is a valid progress value.
            if (returnValue < 0)
            {
                throw GetLastException();
            }

            return returnValue;
        }

        /// <summary>
        /// Stops the get file.
        /// </summary>
        /// <param name="downloadId">The download identifier.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void StopGetFile(int downloadId)
        {
            if (!H264_DVR_StopGetFile(downloadId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Sets the DVR MESS call back.
        /// </summary>
        /// <param name="alarmCallBack">The alarm call back.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SetDvrMessageCallBack(fMessCallBack alarmCallBack)
        {
            // The callback is process-wide, not per login, and gets 0 as its user value. Keep the
            // delegate referenced.
            if (!H264_DVR_SetDVRMessCallBack(alarmCallBack, 0))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Setups the alarm channel.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void SetupAlarmChannel(int loginId)
        {
            if (!H264_DVR_SetupAlarmChan(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Closes the alarm channel.
        /// </summary>
        /// <param name="loginId">The login identifier.</param>
        /// <exception cref="GarvolixVssSdkWrapperException"></exception>
        public static void CloseAlarmChannel(int loginId)
        {
            if (!H264_DVR_CloseAlarmChan(loginId))
            {
                throw GetLastException();
            }
        }

        /// <summary>
        /// Converts the file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <param name="mediaFileType">Type of the media file.</param>
        public static void ConvertFile(string sourceFile, string destinationFile, MediaFileType mediaFileType)
        {
            // No conversion progress callback is passed. A failure is reported to the caller as
            // an exception.
            if (!H264_PLAY_ConvertFile(sourceFile, destinationFile, mediaFileType, null, 0))
            {
                throw GetLastException() ?? new GarvolixVssSdkWrapperException(Resources.XmClient_UnknownSDKError, Vendors.XM, 0);
            }
        }

        /// <summary>
        /// MD5s the encrypt.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string Md5Encrypt(char[] input)
        {
            // The output is a fixed 100-byte buffer that the native call fills.
            var output = new sbyte[100];

            // Characters outside ASCII become '?' before hashing.
            byte[] asciiInput = Encoding.ASCII.GetBytes(new string(input) + "\0");

            MD5Encrypt(output, asciiInput);

            var returnValue = new StringBuilder();

            foreach (var character in output)
            {
                // The loop stops at the terminating zero, which is not appended. If no zero
                // occurs, all 100 chars are kept.
                if (character == 0)
                {
                    break;
                }

                returnValue.Append((char)character);
            }

            return returnValue.ToString();
        }
    }
}
