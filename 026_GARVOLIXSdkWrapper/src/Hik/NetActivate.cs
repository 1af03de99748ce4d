/*
 * Mirrors native SDK structures and codes as C# types so they can be marshaled to and from native
 * calls. The data covers channel info, network, NTP, time zone, preview, playback, recording
 * schedules and users. None of the types holds logic: field order and the fixed SizeConst lengths
 * alone set each byte layout. Structs nest one another; for example, NetDvrRecordV40 holds
 * RecordSchedV40Array, which holds NetDvrRecordSchedV40, which holds NetDvrSchedTime. Structs
 * without a StructLayout attribute still lay out sequentially, since that is the C# default for
 * structs. A ByValArray field given an array shorter than its SizeConst makes marshaling to native
 * fail.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 36 bytes in all: four single bytes, then the 32-byte res block.
    /// </summary>
    public struct NetDvrIpChanInfo
    {
        public byte Enable;

        public byte IPID;

        public byte Channel;

        public byte IPIDHigh;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] res;
    }

    /// <summary>
    /// Holds string and array fields, here and in the nested PPPoE struct, so the type is not
    /// blittable and the marshaler converts it field by field.
    /// </summary>
    public struct NetDvrNetCfgV30
    {
        public uint Size;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public NetDvrEthernetV30[] EtherNet;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public NetDvrIpAddr[] Res1;

        public NetDvrIpAddr AlarmHostIpAddr;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Res2;

        public ushort AlarmHostIpPort;

        public byte UseDhcp;

        public byte IPv6Mode;

        public NetDvrIpAddr DnsServer1IpAddr;

        public NetDvrIpAddr DnsServer2IpAddr;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] IpResolver;

        public ushort IpResolverPort;

        public ushort HttpPortNo;

        public NetDvrIpAddr MulticastIpAddr;

        public NetDvrIpAddr GatewayIpAddr;

        public NetDvrPppoeCfg PPPoE;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] Res;
    }

    /// <summary>
    /// timeDifferenceH and timeDifferenceM are signed bytes, so negative offsets such as -5 hours
    /// fit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrNtpPara
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] ntpServer;
        public UInt16 interval;
        public byte enableNTP;
        public sbyte timeDifferenceH;
        public sbyte timeDifferenceM;
        public byte res1;
        public UInt16 ntpPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] res2;
    }


    /// <summary>
    /// The two NetDvrTime values are followed by drawFrame and the 63-byte (0x3f) res block, which
    /// together fill 64 bytes.
    /// </summary>
    public struct NetDvrPlayCond
    {
        public UInt32 channel;
        public NetDvrTime startTime;
        public NetDvrTime stopTime;
        public byte drawFrame;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x3f)]
        public byte[] res;
    }

    /// <summary>
    /// PPPoEUser is raw bytes but PPPoEPassword is a ByValTStr of 16, so at most 15 characters plus
    /// the terminating null are marshaled, and longer strings are cut.
    /// </summary>
    public struct NetDvrPppoeCfg
    {
        public uint PPPOE;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] PPPoEUser;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string PPPoEPassword;

        public NetDvrIpAddr PPPoEIP;
    }

    /// <summary>
    /// bBlocked is marshaled as a 4-byte BOOL because of its MarshalAs, not as a 1-byte bool.
    /// hPlayWnd is pointer-sized, so offsets after it differ between 32-bit and 64-bit processes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrPreviewInfo
    {
        public int lChannel;
        public uint dwStreamType;
        public uint dwLinkMode;
        public IntPtr hPlayWnd;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bBlocked;

        public uint bPassbackRecord;
        public byte byPreviewMode;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public byte[] byStreamID;

        public byte byProtoType;
        public byte byRes1;
        public byte byVideoCodingType;

        public uint dwDisplayBufNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 216, ArraySubType = UnmanagedType.U1)]
        public byte[] byRes;
    }

    public struct NetDvrPuStreamCfg
    {
        public UInt32 dwSize;
        public NetDvrStreamMediaServerCfg struStreamMediaSvrCfg;
        public NetDvrDevChanInfo struDevChanInfo;
    }

    /// <summary>
    /// strURL is a fixed 240-byte buffer, so a URL must be encoded to bytes and held in an array of
    /// exactly that length. wIPID is one UInt16 here, while NetDvrIpChanInfo splits its id into two
    /// bytes.
    /// </summary>
    public struct NetDvrPuStreamUrl
    {
        public Byte byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 240)]
        public byte[] strURL;
        public byte byTransPortocol;
        public UInt16 wIPID;
        public byte byChannel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public byte[] byRes;
    }

    /// <summary>
    /// Five single bytes plus the 11 reserved bytes come to 16.
    /// </summary>
    public struct NetDvrRebootTime
    {
        public byte ByDate;
        public byte ByHour;
        public byte ByMinute;
        public byte ByRes1;
        public byte ByRebootMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public byte[] ByRes;
    }

    /// <summary>
    /// 64 bytes per day: two flag bytes plus 62 reserved bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrRecordDayV40
    {
        public Byte byAllDayRecord;
        public Byte byRecordType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
        public byte[] byRes;
    }

    /// <summary>
    /// 36 bytes: the 4-byte NetDvrSchedTime, one record type byte and 31 reserved bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrRecordSchedV40
    {
        public NetDvrSchedTime struRecordTime;
        public Byte byRecordType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public byte[] byRes;
    }

    /// <summary>
    /// Wraps eight schedule slots in a struct so NetDvrRecordV40 can hold a 7-by-8 grid, since
    /// ByValArray marshaling handles only one-dimensional arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RecordSchedV40Array
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public NetDvrRecordSchedV40[] struRecordSched;
    }

    /// <summary>
    /// struRecAllDay holds 7 day entries, and struRecordSched holds 7 rows of 8 slots, 56 slots in
    /// all. Every inner array must also be allocated at full length before marshaling.
    /// Marshal.SizeOf on this type counts each nested array at its SizeConst length.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrRecordV40
    {
        public UInt32 dwSize;
        public UInt32 dwRecord;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public NetDvrRecordDayV40[] struRecAllDay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public RecordSchedV40Array[] struRecordSched;

        public UInt32 dwRecordTime;
        public UInt32 dwPreRecordTime;
        public UInt32 dwRecorderDuration;
        public Byte byRedundancyRec;
        public Byte byAudioRec;
        public Byte byStreamType;
        public Byte byPassbackRecord;
        public UInt16 wLockDuration;
        public Byte byRecordBackup;
        public Byte bySVCLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =128)]
        public byte[] byRes;
    }

    /// <summary>
    /// Size, Port and the 54 reserved bytes add up to 60 bytes.
    /// </summary>
    public struct NetDvrRtspCfg
    {
        public UInt32 Size;
        public UInt16 Port;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54)]
        public byte[] Reserve;
    }

    
    /// <summary>
    /// Hours and minutes are separate bytes: 08:30 to 17:00 is StartHour 8, StartMin 30, StopHour
    /// 17, StopMin 0.
    /// </summary>
    public struct NetDvrSchedTime
    {
        public Byte StartHour;
        public Byte StartMin;
        public Byte StopHour;
        public Byte StopMin;
    }

    /// <summary>
    /// The area is given by its top-left corner and its size, so its right edge is HideAreaTopLeftX
    /// + HideAreaWidth.
    /// </summary>
    public struct NetDvrShelter
    {
        public UInt16 HideAreaTopLeftX;
        public UInt16 HideAreaTopLeftY;
        public UInt16 HideAreaWidth;
        public UInt16 HideAreaHeight;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrStreamInfo
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =32)]
        public byte[] byId;
        public uint dwChannel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byRes;
    }
    
    /// <summary>
    /// Res pads the single type byte out to four bytes before GetStream.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrStreamMode
    {
        public Byte GetStreamType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Res;
        public NetDvrGetStreamUnion GetStream;
    }

    /// <summary>
    /// Codes are not consecutive: 2 and 8 to 13 have no member. Aliases share values with earlier
    /// members, so Enum.ToString on such a value may return either name.
    /// </summary>
    public enum PlayBackCode : uint
    {
        PlayStart = 1,
        PlayPause = 3,
        PlayRestart = 4,
        PlayFast = 5,
        PlaySlow = 6,
        PlayNormal = 7,
        PlayGetTime = 14,

        // Names the callers in other parts use for the members above.
        Start = PlayStart,
        Pause = PlayPause,
        /// <summary>
        /// Resume maps to PlayRestart (4), not PlayStart (1), so resuming and starting send
        /// different codes.
        /// </summary>
        Resume = PlayRestart,
        FastForward = PlayFast,
        SlowForward = PlaySlow,
        PlayBackGetPlayedTimeEx = PlayGetTime
    }

    /// <summary>
    /// Video is an alias of StreamData (2), so a received 2 matches both names, while SysHead (1)
    /// is not Video.
    /// </summary>
    public enum RawDataType : uint
    {
        SysHead = 1,
        StreamData = 2,
        ChangeForward = 10,
        ChangeReverse = 11,

        // Names the callers in other parts use for the members above.
        Video = StreamData
    }

    /// <summary>
    /// weekNo and weekDate are uint-backed enums, marshaled as 4 bytes each, like hour and min.
    /// </summary>
    public struct NetDvrTimePoint
    {
        public Month month;

        public WeekNo weekNo;

        public WeekDay weekDate;

        public uint hour;

        public uint min;
    }

    /// <summary>
    /// Each rights field must keep its exact 32- or 64-byte length when built for a native call.
    /// sPassword is a raw 16-byte array, unlike the ByValTStr password in NetDvrPppoeCfg.
    /// </summary>
    public struct NetDvrUserInfoV30
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sUserName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] sPassword;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byLocalRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byRemoteRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byNetPreviewRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byLocalPlaybackRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byNetPlaybackRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byLocalRecordRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byNetRecordRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byLocalPTZRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byNetPTZRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byLocalBackupRight;

        public NetDvrIpAddr struUserIP;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] byMACAddr;

        public byte byPriority;

        public byte byAlarmOnRight;

        public byte byAlarmOffRight;

        public byte byBypassRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public byte[] byRes;
    }

    
    /// <summary>
    /// Holds 32 user entries, each with its own nested arrays, so building one for native code
    /// means allocating every inner array of every entry.
    /// </summary>
    public struct NetDvrUserV30
    {
        public uint dwSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public NetDvrUserInfoV30[] struUser;
    }

    
    /// <summary>
    /// hWnd is pointer-sized, like hPlayWnd in NetDvrPreviewInfo, so the layout depends on process
    /// bitness.
    /// </summary>
    public struct NetDvrVodPara
    {
        public uint dwSize;
        public NetDvrStreamInfo struIdInfo;
        public NetDvrTime struBeginTime;
        public NetDvrTime struEndTime;
        public IntPtr hWnd;
        public Byte byDrawFrame;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public byte[] byRes;
    }


    /// <summary>
    /// enableDST is a 4-byte uint, while dstBias is one byte followed by three reserved bytes
    /// before the two NetDvrTimePoint values.
    /// </summary>
    public struct NetDvrZoneAndDst
    {
        public uint size;

        public uint zoneIndex;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] res1;

        public uint enableDST;

        public byte dstBias;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] res2;

        public NetDvrTimePoint beginPoint;

        public NetDvrTimePoint endPoint;
    }

    /// <summary>
    /// The numbering matches System.DayOfWeek, Sunday 0 through Saturday 6, so a cast between the
    /// two keeps the day.
    /// </summary>
    public enum WeekDay : uint
    {
        Monday = 1,

        Tuesday = 2,

        Wednesday = 3,

        Thirsday = 4,

        Friday = 5,

        Saturday = 6,

        Sunday = 0
    }

    /// <summary>
    /// Implicit values run 0 to 4, so LastWeek is 4, and FirstWeek (0) is what a new
    /// NetDvrTimePoint holds by default.
    /// </summary>
    public enum WeekNo : uint
    {
        FirstWeek,

        SecondWeek,

        ThirdWeek,

        FourthWeek,

        LastWeek
    }

}
