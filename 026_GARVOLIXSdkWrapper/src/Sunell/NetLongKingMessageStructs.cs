/*
 * Mirrors native structures and a device type enum for a second SDK. They cover a media frame
 * handed out by the SDK, an alarm record, stream and camera parameters, and device login, port,
 * state and summary records. Every struct is sequential with Pack = 1, so no padding is inserted
 * and each offset is the running sum of the field sizes before it. Strings are fixed ByValTStr
 * buffers in the default ANSI character set, and SizeConst includes the terminating null, so a
 * 33-byte field holds at most 32 characters. Structs nest others, such as DeviceBaseInfo holding
 * CameraInfoParam slots and DeviceInfo holding an InetAddr.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// AV数据帧结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AvFrameData
    {
        public StreamFormats StreamFormat;
        public StreamTypes EsStreamType;
        public int EncoderType;

        /// <summary>
        /// 当前音视频帧对应的摄像头ID
        /// </summary>
        public int CameraNo;  
        public int SequenceId; 
        public FrameTypes FrameType;
        /// <summary>
        /// TimeStamp is 64 bits and sits right after FrameType with no alignment gap, because of
        /// Pack = 1.
        /// </summary>
        public long TimeStamp; 
        /// <summary>
        /// Data points at native memory holding DataLength bytes of frame data; copying it out, for
        /// example with Marshal.Copy(Data, buffer, 0, DataLength), needs a buffer of at least
        /// DataLength bytes. Being an IntPtr, it is 4 or 8 bytes, so every field after it shifts by
        /// four bytes between 32-bit and 64-bit processes.
        /// </summary>
        public IntPtr Data;
        /// <summary>
        /// 当前视频帧数据长度
        /// </summary>
        public int DataLength;     
        public int FrameRate;   
        public int BitRate;   
        public int ImageFormatId;
        public int ImageWidth; 
        public int ImageHeight; 

        public int VideoSystem;  
        public int FrameBufLen;  
        public int StreamId;
        public int Timezone;  
        public int DaylightSavingTime; 
    }

    /// <summary>
    /// 报警信息扩展结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AlarmInfoExV2
    {
        /// <summary>
        /// deviceID, sourceId and sourceName keep up to 31 characters, deviceIp up to 47 and
        /// description up to 63; longer strings are truncated when marshaled to native.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string deviceID;
        public DeviceTypes deviceType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string deviceIp;
        public SunellAlarmMajorType alarmMajorType;
        public int alarmMinorType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sourceId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sourceName;
        public int alarmFlag;
        public TimeStruct alarmTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string description;
    }  

    /// <summary>
    /// 视频流参数：一般情况下，C > F( 不考虑PC端性能) F(未知) > S.（一路视频同一路视频码流不同参数，即多码流类型）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AvStreamParam
    {
        public int nCameraId;                //第几个摄像头，一般情况下C (未知) ==0  F(未知)或F == 1,S == 0
        public int nStreamId;                //视频流序号：主码流 == 0, 辅码流1 == 1, 辅码码流2 == 2,依此类推；
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szStreamName;//F(未知)或F == 主码流的视频流名称，通用DVR主码流固定为StreamName1  辅码流固定为：StreamName2  S == IPC固定为StreamName1
        public int nVideoHeight;             //视频流的图像高度；
        public int nVideoWidth;              //视频流的图像宽度；
        public int nFrameRate;               //视频流率（取值范围：11 - 30）；
        public int nBitRateType;             //控制类型为0（0-定码流；1-变码流）
        public int nBitRate;                 //当码率为非定码流时；
        public int nQuality;                 //当前图像质量(1-最高画质；2-高画质，3-普通画质，4-低画质，5-最低画质）
        public int nIFrameInterval;          //I帧间隔：设置范围详见I帧间隔取值参考；
        /// <summary>
        /// With unit 0 an interval of 50 means 50 frames; with unit 1 it means 50 milliseconds.
        /// </summary>
        public int nIFrameIntervalUnit;      //I帧间隔单位0：为帧，1：为毫秒；
        public SunellEncoderType nVideoEncoderType;     //视频编码类型
        public SunellEncoderType nAudioEncoderType;     //音频编码类型
    }

    /// <summary>
    /// 设备摄像头参数,（以前该结构还包括控制类型和I帧间隔）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CameraInfoParam
    {
        /// <summary>
        /// 106 bytes under Pack = 1: 4 for nCameraId, 33 and 65 for the two strings, and 4 for
        /// nVideoSystem.
        /// </summary>
        public int nCameraId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szCameraName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string szCameraModel;
        public int nVideoSystem;  //摄像头制式
    }

    /// <summary>
    /// 设备基本信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceBaseInfo
    {
        /// <summary>
        /// String widths here are 32, 48, 20, 16 or 64 bytes. Each matching field in
        /// DeviceSummaryParam is one byte wider, so a value taken from there can be one character
        /// too long here and would be truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDeviceId;         //设备ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDeviceName;       //设备名称，UTF-8编码字符串
        public DeviceTypes nDeviceType;  //设备类型（枚举 - DeviceTypes）
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string szDeviceIP;         //设备IP
        public UInt16 nDevicePort;     //当DeviceIP版本为IPv4时端口被作为控制端口使用，否则扩展为TCPAV服务端口，控制端口则设定为端口+1。
        public IpProtoVersions nIPProtoVer;         //IP协议版本（枚举 - IpProtoVersions: IPv4、IPv6、IPv4-IPv6）
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szUserID;           //设备用户名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szPassword;         //设备用户密码

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szManufacturerId;    //厂商ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szManufacturerName;  //厂商名称，取值参考前言最下---厂商定义择要
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szProductModel;      //产品型号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szProductDescription;//产品描述
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szHardwareModel;     //硬件型号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szHardwareDescription;//硬件描述
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szMACAddress;         //MAC地址
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szBarCode;           //条形码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szProductionTime;    //生产时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string szHardwareVer;       //硬件版本
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string szSoftwareVer;       //软件版本
        public int nAlarmInNum;         //报警输入数量
        public int nAlarmOutNum;        //报警输出数量
        public int nRS485Num;           //RS485Num数量
        public int nCameraNum;         //摄像头Num数量
        /// <summary>
        /// Always 16 slots of 106 bytes, 1696 bytes, whatever nCameraNum holds. ArraySubType Struct
        /// lays each CameraInfoParam inline, and the managed array needs 16 elements when sent to
        /// native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public CameraInfoParam[] WebCameraInfoParamList;
    }

    /// <summary>
    /// 子域信息（DeviceType=5）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceInfo
    {
        /// <summary>
        /// Same leading fields, in the same order and widths, as DeviceInfoEx, so under Pack = 1
        /// both place userId through deviceType at the same offsets.
        /// </summary>
        public InetAddr InetAddr;       //设备IP位置
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string userId;           //设备用户名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string password;         //设备密码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string deviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string deviceName;
        public DeviceTypes deviceType;
    }

    //数字主机信息，打开数字主机时传递给sdk
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceInfoEx
    {
        public InetAddr InetAddr;       //设备IP位置
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string userId;           //设备用户名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string password;         //设备密码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string deviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string deviceName;
        public DeviceTypes deviceType;
        /// <summary>
        /// A single byte rather than a marshaled bool. The five UInt16 router ports after the
        /// 49-byte router address take 10 bytes.
        /// </summary>
        public byte m_bRouterMappingEnableFlag;                    //自动路由映射功能使能开关
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string m_szRouterAddr;                           //路由地址
        public UInt16 m_nRouterMappingControlPort;             //路由分配的控制端口
        public UInt16 m_nRouterMappingTCPAVPort;               //路由分配的TCP音视频端口
        public UInt16 m_nRouterMappingRTSPPort;                //路由分配的RTSP端口
        public UInt16 m_nRouterMappingRTPPort;                 //路由分配的RTP端口
        public UInt16 m_nRouterMappingRTCPPort;                //路由分配的RTCP端口
    }

    /// <summary>
    /// 设备端口参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevicePortParam
    {
        /// <summary>
        /// 55 bytes under Pack = 1: the 33-byte DeviceId plus eleven UInt16 ports of 2 bytes each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string DeviceId;
        public UInt16 ControlPort;
        public UInt16 TCPAVPort;
        public UInt16 RTSPPort;
        public UInt16 RTPPort;
        public UInt16 RTCPPort;
        public UInt16 RegisterPort;
        public UInt16 HttpPort;
        public UInt16 ReservePort1;
        public UInt16 ReservePort2;
        public UInt16 ReservePort3;
        public UInt16 ReservePort4;
    }

    /// <summary>
    /// 设备在线信息，收到自动搜索通知时返回
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceStateInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szDeviceId;   //设备ID
        public DeviceTypes nDeviceType; //设备类型
        public int nLastActiveTime;    //最后活动时间
        /// <summary>
        /// A single byte, so under Pack = 1 stInetAddr begins directly after it.
        /// </summary>
        public byte btOnlineState;      //设备的在线状态
        public InetAddr stInetAddr;     //IP地址及端口号
        public int m_nSearchMode;      //报警主机连接方式：0其他1P6000服务器2UMS服务器
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceSummaryParam
    {
        /// <summary>
        /// Most strings are 33 bytes, holding 32 characters; szHardwareDescription is 65,
        /// szMACAddress 21, szBarCode 17 and the two version strings 49.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szDeviceId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szManufacturerId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szManufacturerName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szProductModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szProductDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szHardwareModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string szHardwareDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szMACAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szBarCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szProductionTime;
        public DeviceTypes nDeviceType;
        public int nVideoSystem;
        public int nCameraNum;
        public int nAlarmInNum;
        public int nAlarmOutNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string szHardwareVer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string szSoftwareVer;
        public int nRS485Num;
        public int nRS232Num;
    }

    /// <summary>
    /// No member is 0, so default(DeviceTypes), the value of a deviceType field never set, matches
    /// no name.
    /// </summary>
    public enum DeviceTypes
    {
        IPC = 1,
        DVR = 2,
        DVS = 3,
        IpDome = 4,
        NVR = 5,
    }
}
