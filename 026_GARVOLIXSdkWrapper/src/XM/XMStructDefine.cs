/*
 * Declares the managed shapes that cross the P/Invoke boundary of a native device SDK: a time-zone
 * index enum, sequential-layout structs whose fixed-size arrays the marshaler copies inline, and
 * delegate types for native callbacks. Field order, field types and every SizeConst decide the
 * byte layout that the native side reads, so changing any of them shifts every later field.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    public enum SdkTimeZone
    {
        TimeZone0 = 0,
        TimeZone1,
        TimeZone2,
        TimeZone3,
        TimeZone4,
        TimeZone5,
        TimeZone6,
        TimeZone7,
        TimeZone8,
        TimeZone9,
        TimeZone10,
        TimeZone11,
        TimeZone12,
        TimeZone13,
        TimeZone14,
        TimeZone15,
        TimeZone16,
        TimeZone17,
        TimeZone18,
        TimeZone19,
        TimeZone20,
        TimeZone21,
        TimeZone22,
        TimeZone23,
        TimeZone24,
        TimeZone25,
        TimeZone26,
        TimeZone27,
        TimeZone28,
        TimeZone29,
        TimeZone30,
        TimeZone31,
        TimeZone32,

        // Names the callers in other parts use for the members above.
        GMT = TimeZone0,
        /// <summary>
        /// Each alias's value is a list index, not an offset in hours, so GMT_PLUS_0330 is 4
        /// because it is the fifth entry.
        /// </summary>
        GMT_PLUS_0100 = TimeZone1,
        GMT_PLUS_0200 = TimeZone2,
        GMT_PLUS_0300 = TimeZone3,
        GMT_PLUS_0330 = TimeZone4,
        GMT_PLUS_0400 = TimeZone5,
        GMT_PLUS_0430 = TimeZone6,
        GMT_PLUS_0500 = TimeZone7,
        GMT_PLUS_0530 = TimeZone8,
        GMT_PLUS_0545 = TimeZone9,
        GMT_PLUS_0600 = TimeZone10,
        GMT_PLUS_0630 = TimeZone11,
        GMT_PLUS_0700 = TimeZone12,
        GMT_PLUS_0800 = TimeZone13,
        GMT_PLUS_0900 = TimeZone14,
        GMT_PLUS_0930 = TimeZone15,
        GMT_PLUS_1000 = TimeZone16,
        GMT_PLUS_1100 = TimeZone17,
        GMT_PLUS_1200 = TimeZone18,
        GMT_PLUS_1300 = TimeZone19,
        /// <summary>
        /// After index 19 the list switches from east offsets to west offsets, so GMT_MINUS_0100 is
        /// 20.
        /// </summary>
        GMT_MINUS_0100 = TimeZone20,
        GMT_MINUS_0200 = TimeZone21,
        GMT_MINUS_0300 = TimeZone22,
        GMT_MINUS_0330 = TimeZone23,
        GMT_MINUS_0400 = TimeZone24,
        GMT_MINUS_0500 = TimeZone25,
        GMT_MINUS_0600 = TimeZone26,
        GMT_MINUS_0700 = TimeZone27,
        GMT_MINUS_0800 = TimeZone28,
        GMT_MINUS_0900 = TimeZone29,
        GMT_MINUS_1000 = TimeZone30,
        GMT_MINUS_1100 = TimeZone31,
        GMT_MINUS_1200 = TimeZone32
    }
    /////////////////////////////////////////////////////////
    //Struct
    // 时间段
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkTimesection
    {
        /// <summary>
        /// All seven fields are plain ints, and the struct does no range checking on the hour,
        /// minute or second values.
        /// </summary>
        public int enable;							//功能是否开启 
        public int startHour;						//开始时间
        public int startMinute;
        public int startSecond;
        public int endHour;							//结束时间
        public int endMinute;
        public int endSecond;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TimeSectionArray
    {
        /// <summary>
        /// A ByValArray is copied inline, so this field takes six SdkTimesection slots in native
        /// memory. Allocate the managed array with six elements before marshaling, because a
        /// shorter array makes the marshaler throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public SdkTimesection[] tsSchedule;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct UintArray
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public uint[] typeMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct UintArray32
    {
        /// <summary>
        /// Holds 32 inline SdkCaptureSizeT values, not uints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public SdkCaptureSizeT[] arr;

    }



    /// <summary>
    /// The native layout is two ints, then 32 single-byte entries for bhide, then 32 inline
    /// SdkCaptureHvrcapv2 entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkVideoChannelManage
    {
        public int nHVRCap;
        public int curMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] bhide;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public SdkCaptureHvrcapv2[] HVRCap;
    }

  
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkVideoFormat
    {
        /// <summary>
        /// These three fields use types declared outside this file, so their sizes also decide the
        /// offsets of iQuality and the fields after it.
        /// </summary>
        public SdkCaptureCompT iCompression;
        public SdkCaptureSizeT iResolution;
        public SdkCaptureBrcT iBitRateControl;
        public int iQuality;
        public int nFPS;
        public int nBitRate;
        public int iGOP;
    }

    //callbacks
    public delegate void fDisConnect(int lLoginID, StringBuilder pchDVRIP, int nDVRPort, IntPtr dwUser);
    /// <summary>
    /// The GC can collect a delegate passed to native code unless managed code keeps a reference to
    /// it while the SDK may still call it. The dwUser parameter differs among these delegates, as
    /// IntPtr, int or uint.
    /// </summary>
    public delegate bool fMessCallBack(int lLoginID, IntPtr pBuf, uint dwBufLen, int dwUser);
    public delegate bool fRealDataCallBack(int lRealHandle, int dwDataType, IntPtr pBuffer, int lbufsize, int dwUser);
    public delegate bool fRealDataCallBack_V2(int lRealHandle, IntPtr pFrame, uint dwUser);
    public delegate void fDownLoadPosCallBack(int lPlayHandle, int lTotalSize, int lDownLoadSize, int dwUser);
    public delegate void coverFileCallBack(uint CurrentPos, uint TotoalPos, int dwUser);


    //-------------------------------------------------------------------------
    // 用户管理相关接口对应的结构定义
    // 
    [StructLayout(LayoutKind.Sequential)]
    public struct UserGroupInfo
    {
        public int rigthNum;							// 拥有权限数
        /// <summary>
        /// StructLayout defaults to CharSet.Ansi, so each char here marshals as one byte, which
        /// makes memo a 32-byte inline field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]  //need to be the same as SDK
        public char[] memo;		                        // 备注
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] name;		                        // 名字
        /// <summary>
        /// The struct always carries 200 OprRight slots, whatever rigthNum holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public OprRight[] rights;			                // 权限列表

    }

    //-------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    public struct UserManageInfo
    {
        public int rigthNum;							// 系统拥有权限数
        /// <summary>
        /// The struct is large because each of the 50 embedded UserGroupInfo entries carries its
        /// own 200 OprRight slots plus 68 bytes of int and names. In total that is 10,200 OprRight
        /// copies before the 60 UserInfo entries are added.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]                              //need to be the same as SDK
        public OprRight[] rightList;		// 系统权限列表
        public int groupNum;							// 系统拥有组数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public UserGroupInfo[] groupList;	// 组列表
        public int userNum;							// 系统拥有用户数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        public UserInfo[] userList;		    // 用户列表

    }
}
