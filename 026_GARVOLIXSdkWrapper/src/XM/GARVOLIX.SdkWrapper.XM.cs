using System;
using System.Runtime.InteropServices;
namespace GARVOLIX.SdkWrapper.XM
{
	/// <summary>
	/// There is no StructLayout attribute, so the default sequential layout applies. The arrays
	/// sized 64 are per channel and the ones sized 5 are per stream; every SizeConst must match the
	/// native struct, or every later field shifts.
	/// </summary>
	public struct  ConfigEncodeAbility
	{
		public uint iMaxEncodePower;             //WD1规格能力集 一个通道的分辨率；主码流
		public int iChannelMaxSetSync;          //分辨率切换是否需要同步切换
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public UInt32[] nMaxPowerPerChannel; //MAX_CHANNEL_COUNT[64] 最大分辨率类型；主码流
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public UInt32[] ImageSizePerChannel; //MAX_CHANNEL_COUNT[64] codec支持最大分辨率；主码流
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public UInt32[] ExImageSizePerChannel; //MAX_CHANNEL_COUNT[64]    现支持分辨率集合；辅码流
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public SdkEncodeInfo[] vEncodeInfo;         //MAX_EXTRA_STREAM[5]  分别为主码流，辅码流1，辅码流2....等通道能力集
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
		public SdkEncodeInfo[] vCombEncInfo;       //MAX_EXTRA_STREAM[5]   视频拼接特有的
		/// <summary>
		/// This sits after the two 5-element SdkEncodeInfo arrays, so its offset depends on the
		/// size of SdkEncodeInfo.
		/// </summary>
		public int iMaxBps;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public UintArray32[] ExImageSizePerChannelEx;//第二辅码流扩展能力集
	}
	/// <summary>
	/// This is six consecutive ints (24 bytes). Field order is the wire order, so do not reorder
	/// the fields.
	/// </summary>
	public struct DstPoint
	{
		public int year;            //!< dst设置年
		public int month;        //!< dst设置月
		public int day;             //!< dst设置日
		public int wday;           //!< dst设置周几
		public int hour;            //!< dst设置时
		public int minute;      //!< dst设置分
	}
	/// <summary>
	/// hWnd is an IntPtr, so this struct is 16 bytes plus 4 or 8 depending on whether the process
	/// is 32- or 64-bit.
	/// </summary>
	public struct H264DvrClientinfo
	{
		public int nChannel;        //通道号，从0开始
		public int nStream;         //码流 0：主码流 1：辅码流                
		public int nMode;            //连接模式 0：TCP   1：UDP   2：组播  
		public int nComType;         //0：直连  1：中转连接     
		public IntPtr hWnd;     //显示句柄
	}
	/// <summary>
	/// The struct declares no CharSet, so the default Ansi marshals each char[] element as one
	/// byte. Switching to Unicode would double every text field and break the layout.
	/// </summary>
	public struct H264DvrDeviceInfo
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sSoftWareVersion;//软件版本
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sHardWareVersion;//硬件版本
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sEncryptVersion;//算法库版本
		public SdkSystemTime tmBuildTime;//编译时间
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sSerialNumber;//  设备序列号
		public int byChanNum;	///< device channel number ///视频通道数目  => 视频输入通道个数

		public int iVideoOutChannel;	///	视频输出通道号

		public int byAlarmInPortNum;	///报警输入数目
		public int byAlarmOutPortNum;	///报警输出数目
		public int iTalkInChannel;	    ///语音对讲输入通道号
		public int iTalkOutChannel;	///语音对讲输出通道号
		public int iExtraChannel;	///额外的录像通道号(NVR, SVR 与硬盘录像机用)
		public int iAudioInChannel;	///	音频输入通道号

		public int iCombineSwitch;	///画面拼接开关

		public int iDigChannel;		///数字通道个数
		public UInt32 uiDeviceRunTime;	///设备运行的时间
		public SdkDeviceType deviceTye;	/*设备类型*/
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sHardWare;	///法规要求的一个标识字符串
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public char[] uUpdataTime; //szName::szVersion(YYYY-MM-DD) 升级版本号和升级时间

		public UInt32 uUpdataType; //UpdateinfoType 按位表示是否可升级
		public int nLanguage;  //SdkCaption里定义的语言种类
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
		public char[] sCloudErrCode; //用于显示云服务器各个监测点最终测试结果
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] status; //[最坏情况根据机型加至此数组]
	}
	/// <summary>
	/// This is marked Serializable in addition to its interop layout. The size field is filled by
	/// the callee, so read it only after the call returns.
	/// </summary>
	[Serializable, StructLayout(LayoutKind.Sequential)]
	public struct H264DvrFileData		///< 录象回放专用
	{
		public int ch;		///< 传入是要下载的通道

		public int size;	///下载得到的录象总大小 [相当于回调out] 

		/// <summary>
		/// The file path is limited to 108 one-byte characters, including any terminator the native
		/// side expects.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
		public char[] sFileName;	///< 保存在指定文件中的录象全路径

		public SdkSystemTime stBeginTime;	///找到到录象的开始时间

		public SdkSystemTime stEndTime;		///找到到录象的结束时间

		public IntPtr hWnd;		///< 传入是画面handle

		public int StreamType;		///< 传入的是码流类型
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct H264DvrFindinfo
	{
		public int nChannelN0;		///< 要查找的通道
		/// <summary>
		/// 0 queries all files, 1 queries timed recordings and 2 queries alarm recordings.
		/// </summary>
		public SdkFileType nFileType;   ///< 回放的录像文件类型=0（查询全部），1（定时），2（报警）

		public H264DvrTime startTime;	///回放的开始时间

		public H264DvrTime endTime;	///回放的结束时间

		/// <summary>
		/// The file name is a fixed 32-byte field. A longer name cannot be passed intact.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public char[] szFileName;	///文件名称

		public IntPtr hWnd;		///< 播放时的画面handle

		public int StreamType;		///< 要播放的码流    0：主码流 1：辅码流
	}

	/// <summary>
	/// The meaning of the date fields depends on nPacketType. For video frames they hold the frame
	/// time. For AUDIO_PACKET, nYear holds the sample rate and nDay the bit depth.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PacketInfoEx
	{
		public MediaPackType nPacketType;		   //数据包类型
		/// <summary>
		/// This points to dwPacketSize bytes of packet data in native memory.
		/// </summary>
		public IntPtr pPacketBuffer;			   //数据包buffer指针
		public UInt32 dwPacketSize;			   //数据包大小
		public int nYear;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 年   AUDIO_PACKET: 采样率
		public int nMonth;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 月
		public int nDay;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 日   AUDIO_PACKET:位数
		public int nHour;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 时
		public int nMinute;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 分
		public int nSecond;				   //FileType(VIDEO_I_FRAME/VIDEO_P_FRAME/VIDEO_BP_FRAME/VIDEO_J_FRAME): 秒
		public UInt32 dwTimeStamp;				//异常数据包标识
		public UInt32 dwTimeStampHigh;
		public UInt32 dwFrameNum;				//帧数
		public UInt32 dwFrameRate;				//帧率
		public UInt16 uWidth;				   //视频宽度
		public UInt16 uHeight;				   //视频高度
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public UInt32[] Reserved;					   //保留字段
	}
	public enum MediaFileType
	{
		MEDIA_FILE_NONE = 0,
		MEDIA_FILE_H264 = 1,
		MEDIA_FILE_AVI = 2,          //AVI格式回放已经弃用
		MEDIA_FILE_RMVB = 3,
		MEDIA_FILE_MPG4 = 4,
		/// <summary>
		/// This is a count sentinel (value 5), not a real file type.
		/// </summary>
		MEDIA_FILE_NUM,

		// Names the callers in other parts use for the members above.
		H264 = MEDIA_FILE_H264,
		Avi = MEDIA_FILE_AVI
	}
	public enum MediaPackType
	{
		/// <summary>
		/// The values 7–9 are unused. Audio jumps to 10, so a value of 7–9 matches no member.
		/// </summary>
		FILE_HEAD = 0,          	//文件头
		VIDEO_I_FRAME,          	//I帧
		VIDEO_B_FRAME,          	//B帧
		VIDEO_P_FRAME,          	//P帧
		VIDEO_BP_FRAME,         	//BP联合帧
		VIDEO_BBP_FRAME,        	//BBP联合帧
		VIDEO_J_FRAME = 6,           //主子码流同步I帧
		AUDIO_PACKET = 10,           //音频数据
	}
	/// <summary>
	/// 报警信息结构体
	/// </summary>
	public struct SdkAlarmInfo
	{
		/// <summary>
		/// iStatus and the 128-byte pExtInfo block keep their positions even when unused, so the
		/// struct size stays fixed.
		/// </summary>
		public int nChannel;//!<报警通道号
		public SdkEventCodeTypes iEvent;		//!<报警类型号
		public int iStatus;//!<报警状态(转换成String)
		public SdkSystemTime SysTime;//!<报警时间,一般时间格式（保留使用）
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] pExtInfo;															//报警相关的一些数据（保留，暂未用到）
	}
	public struct SdkAudioFormat
	{
		public int nBitRate;		/* 码流大小，bit per second */
		public int nFrequency;		/*采样频率, 如 8KHz、 16KHz、 32KHz、 48KHz、 64KHz */
		public int nMaxVolume;
	}
	public struct SdkAutoMaintainConfig
	{
		/// <summary>
		/// 0 means never and 1 means daily. 2–8 map to Sunday through Saturday, so for example 5
		/// means Wednesday.
		/// </summary>
		public int iAutoRebootDay;	//自动重起设备 0:从不 1:每天 2:每周日 3:每周一 ...... 8:每周六
		public int iAutoRebootHour;	//自动重起设备时间
		public int iAutoDeleteFilesDays;	//自动删除过期文件
	}
	public enum SdkCaptureBrcT	//录像编码采用的方式
	{
		SDK_CAPTURE_BRC_CBR = 0,     //固定质量
		SDK_CAPTURE_BRC_VBR,         //复合质量
		SDK_CAPTURE_BRC_MBR,          //自发码流
		/// <summary>
		/// NR is a count sentinel equal to 3, not a rate-control mode.
		/// </summary>
		SDK_CAPTURE_BRC_NR

	} ;
	public enum SdkCaptureChannelT	//录像配置中的各种码流类型
	{
		SDK_CHL_MAIN_T = 0,          //主码流
		SDK_CHL_2END_T,              //辅码流一
		SDK_CHL_3IRD_T,               //辅码流二
		SDK_CHL_4RTH_T,                //辅码流三
		SDK_CHL_JPEG_T,                 //抓图流 <只用来设置抓图分辨率
		/// <summary>
		/// The function count is 5. The JPEG entry (4) only sets the snapshot resolution.
		/// </summary>
		SDK_CHL_FUNCTION_NUM
	};
	/// <summary>
	/// The underlying type is uint, so a native unsigned value marshals without sign change. NR
	/// equals 9 and serves as the count.
	/// </summary>
	public enum SdkCaptureCompT : uint	//录像压缩格式
	{
		SDK_CAPTURE_COMP_DIVX_MPEG4 = 0,          ///< DIVX MPEG4	
		SDK_CAPTURE_COMP_MS_MPEG4,                ///< MS MPEG4
		SDK_CAPTURE_COMP_MPEG2,                   ///< MPEG2
		SDK_CAPTURE_COMP_MPEG1,                   ///< MPEG1
		SDK_CAPTURE_COMP_H263,                    ///< H.263
		SDK_CAPTURE_COMP_MJPG,                    ///< MJPG
		SDK_CAPTURE_COMP_FCC_MPEG4,               ///< FCC-MPEG4
		SDK_CAPTURE_COMP_H264,                    ///< H.264
		SDK_CAPTURE_COMP_H265,                    ///< H.265
		SDK_CAPTURE_COMP_NR
	} ;
	public struct SdkCaptureHvrcapv2
	{
		public SdkHvrChncapv2 DigitalCap;	///< 数字通道能力 
		public SdkHvrChncapv2 AnalogCap;	///< 模拟通道能力 
	}
	public enum SdkCaptureSizeT : uint	//图像分辨率种类
	{
		SDK_CAPTURE_SIZE_D1 = 0,       ///< 704 x 576(PAL) 704 x 480(NTSC)
		SDK_CAPTURE_SIZE_HD1,          ///< 352 x 576(PAL) 352 x 480(NTSC)
		SDK_CAPTURE_SIZE_BCIF,         ///< 704 x 288(PAL) 704 x 240(NTSC)
		SDK_CAPTURE_SIZE_CIF,          ///< 352 x 288(PAL) 352 x 240(NTSC)
		SDK_CAPTURE_SIZE_QCIF,         ///< 176 x 144(PAL) 176 x 120(NTSC)
		SDK_CAPTURE_SIZE_VGA,          ///< 640 x 480

		SDK_CAPTURE_SIZE_QVGA,	/* QVGA	320 x 240 */


		SDK_CAPTURE_SIZE_SVCD,         ///< 480 x 480
		SDK_CAPTURE_SIZE_QQVGA,        ///< 160 x 128
		SDK_CAPTURE_SIZE_ND1,          ///< 640 x 480
		SDK_CAPTURE_SIZE_650TVL,       ///< 650TVL 976x582(PAL) 976x494(NTSC)
		SDK_CAPTURE_SIZE_720P,         ///<1280x720
		SDK_CAPTURE_SIZE_1_3M,
		SDK_CAPTURE_SIZE_UXGA,         ///<1600x1200
		SDK_CAPTURE_SIZE_1080P,        ///<1920x1080
		SDK_CAPTURE_SIZE_WUXGA,		   // 1920x1200
		SDK_CAPTURE_SIZE_2_5M,		  //1872x1408 2560x1440
		SDK_CAPTURE_SIZE_3M,					// 新增分辨率    1536*2048
		SDK_CAPTURE_SIZE_5M,					// 新增分辨率   2048*2592
		/// <summary>
		/// NR is 19, and SDK_CAPTURE_SIZE_1080N shares that same value. A loop bounded by NR
		/// therefore stops before 1080N and the later sizes.
		/// </summary>
		SDK_CAPTURE_SIZE_NR,                ///<未知分辨率
		SDK_CAPTURE_SIZE_1080N = SDK_CAPTURE_SIZE_NR,
		/// <summary>
		/// These continue from 20: 4M=20, 6M=21, 8M=22, 12M=23, 4K=24.
		/// </summary>
		SDK_CAPTURE_SIZE_4M,
		SDK_CAPTURE_SIZE_6M,
		SDK_CAPTURE_SIZE_8M,
		SDK_CAPTURE_SIZE_12M,
		SDK_CAPTURE_SIZE_4K,
		SDK_CAPTURE_SIZE_EXT_V2_NR,			///<第二辅码流增加4k及以下分辨率
		/// <summary>
		/// EXT_V2_NR and 720N are both 25. WSVGA is 26, the reserved entries are 27–31 and
		/// EXT_V3_NR is 32.
		/// </summary>
		SDK_CAPTURE_SIZE_720N = SDK_CAPTURE_SIZE_EXT_V2_NR,
		SDK_CAPTURE_SIZE_WSVGA,//剔除D2老机型增加1024x600（和
		SDK_CAPTURE_SIZE_RES2,	//预留
		SDK_CAPTURE_SIZE_RES3,	//预留
		SDK_CAPTURE_SIZE_RES4,	//预留
		SDK_CAPTURE_SIZE_RES5,	//预留
		SDK_CAPTURE_SIZE_RES6,	//预留
		SDK_CAPTURE_SIZE_EXT_V3_NR
	} ;
	/// <summary>
	/// There is one title per channel, 64 entries in all.
	/// </summary>
	public struct SdkChannelNameConfigAll
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public FixedSizeString[] channelTitle;
	}
	public struct SdkConfigEncode
	{
		/// <summary>
		/// Each array holds 3 entries and must stay at that size to match the native layout.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public SdkMediaFormat[] dstMainFmt;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public SdkMediaFormat[] dstExtraFmt;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public SdkMediaFormat[] dstSnapFmt;
	} ;
	public struct SdkConfigEncodeSimpliify
	{
		public SdkMediaFormat dstMainFmt;
		public SdkMediaFormat dstExtraFmt;
	}
	public struct SdkConfigNetCommonV2
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] HostName ;	///主机名
		public ConfigIpAddress HostIP;	/// 当前的IP 地址
		public ConfigIpAddress Submask;  /// 当前的掩码
		public ConfigIpAddress Gateway;	//当前的网关地址
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public char[] pLocalLinkAddr;	//当前ip(v6)地址(无效)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] pAddr;	//当前ip地址
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] pGateway;	//当前网关
		public int HttpPort;	//http端口
		public int TCPPort;	//同tcp连接端口
		public int SSLPort;	//443端口
		public int UDPPort;	//udp连接端口
		public int MaxConn;	//最大的连接数
		public int MonMode;	//监听模式
		/// <summary>
		/// This is an index into the listed bandwidth steps, not a rate. For example, 6 means 4Mb.
		/// </summary>
		public int MaxBps;	//网络传输带宽:0-128bps 1-256bps 2-512bps 3-768bps 4-1Mb 5-2Mb 6-4Mb 7-8Mb 8-16Mb 9-32Mb 10-48Mb,11-64Mb
		public int TransferPlan;	//连接时的主辅码流选择
		/// <summary>
		/// A one-byte flag followed by one-byte char arrays. The ints after them are aligned by
		/// default packing, so changing Pack moves every later offset.
		/// </summary>
		public byte bUseHSDownLoad;	//是否启用高速下载 
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public char[] sMac;	//mac地址
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public char[] sSn;	//设备序列号
		public int ChannelNum;	//通道数
		public SdkDevType Device_Type;	//设备类型
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
		public char[] Resume;	//保留设备
	} ;
	public struct SdkConfigNormal
	{
		public SdkSystemTime sysTime;	///!< 记录设备的系统时间
		public int iLocalNo;			///!< 设备的ID号
		public int iOverWrite;		///!< 达到 Hvr的储存满时的处理方式
		/// <summary>
		/// These two bytes plus the 2 reserved chars fill 4 bytes, so the fields that follow keep
		/// 4-byte alignment.
		/// </summary>
		public byte cIranCalendarEnable;
		public byte cFontSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public char[] reserved;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public char[] sMachineName;  //保存的设备名
		public int iVideoStartOutPut; /*!< vga/cvbs 输出时序 */
		public int iAutoLogout;		///!< Hvr支持自动退出的时间
		public int iVideoFormat;		///Hvr记录视频输出格式制式：0 PAL  1  NTSC  
		public int iLanguage;			///!< 系统硬件语言
		public int iDateFormat;		///日期格式
		/// <summary>
		/// 0 selects '.', 1 selects '-' and 2 selects '/'.
		/// </summary>
		public int iDateSeparator;	///!分隔符 0- '.'  1- '-' 2- '/'
		public int iTimeFormat;		///!< 时间格式
		public int iDSTRule;			///!< 当前的时区选择	
		public int iWorkDay;          //设置工作日()
		/// <summary>
		/// The DST start and end points are two 24-byte DstPoint blocks at the end of the struct.
		/// </summary>
		public DstPoint dDSTStart;	//!< dst start point
		public DstPoint dDSTEnd;		//!< dst end point
	};
}
