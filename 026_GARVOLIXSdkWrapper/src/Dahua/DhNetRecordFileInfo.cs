using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// Serializable, but filename is NonSerialized, so it comes back null after deserialization.
	/// </summary>
	[StructLayout(LayoutKind.Sequential), Serializable]
	public struct DhNetRecordFileInfo
	{
        /// <summary>
        /// The only input besides hint and streamType; the other fields are filled in by the
        /// device.
        /// </summary>
        public uint channelId;      //======通道号[in]
        //文件名
        [NonSerialized, MarshalAs( UnmanagedType.ByValArray ,SizeConst = 128)]
        public byte[ ] filename;                                                //文件名   [out]
        /// <summary>
        /// Unsigned 32-bit value, so sizes above 4 GiB cannot be represented.
        /// </summary>
        public uint size;            //文件长度(单位:字节)         [out]
        public NetTime startTime;      //文件起始时间                [out]
        public NetTime endTime;        //文件结束时间                [out]
        public uint driveNo;         //文件所在的磁盘分区号        [out]  
        /// <summary>
        /// The first С in this name is a Cyrillic letter; keep that spelling when referring to the
        /// field.
        /// </summary>
        public uint startСluster;     //文件起始簇号                [out]  

        /// <summary>
        /// Values 0 to 8 name the record kind; 9 is a count of kinds, not a kind.
        /// </summary>
        public byte recordFileType;//    = DH_RECORD_FILE_TIME     0 定时录像
        //                         	    = DH_RECORD_FILE_ALARM    1 报警录像
        //                         	    = DH_RECORD_FILE_MANUAL   2 手动录像
        //                         	    = DH_RECORD_FILE_CMD      3 命令录像
        //                         	    = DH_RECORD_FILE_MD       4 动态检测录像
        //                         	    = DH_RECORD_FILE_ALARM_EX 5 报警录像
        //                         	    = DH_RECORD_FILE_MD_EX    6 动态检测录像
        //                         	    = DH_RECORD_FILE_AUTO_SPLIT 7 本地手动录像超过自动切片文件大小阈值
        //                         	    = DH_RECORD_FILE_SNAP     8 抓拍录像
        //                          	    = DH_RECORD_FILE_NUM      9 不包括自动切片锁录像的文件总种类

        public byte importantRecId;     // 是否为重要录像（0－否，1－是） [out]
        /// <summary>
        /// Pass back the value you received to continue a search with the next file.
        /// </summary>
        public byte hint;			// 录像文件偏移值,搜索下一个文件时dwHint作为入参([in]/[out])
        /// <summary>
        /// 0 means both main and sub streams, 1 means the main stream, and 2 or more mean sub
        /// streams.
        /// </summary>
        public byte streamType;//枚举类型 0-主辅码流 1-主码流， 2-辅码流1，，以此类推 [in]
	}
}
