using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
	/// <summary>
	/// 帧信息
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FrameInfo
	{
		/// <summary>
		/// Sequential layout mirrors the native frame record; each enum field is marshalled as a
		/// 4-byte int.
		/// </summary>
		public MediaType nType; //帧类型
		public FrameSubType nSubType; //帧子类型
		public StreamType nStreamType; //码流类型
		public EncodeType nEncodeType; //编码类型
		/// <summary>
		/// pHeader and pFrameBody point into native memory; the data must be copied before the
		/// native buffer is reused.
		/// </summary>
		public IntPtr pHeader; //帧头位置
		public uint nLength; //帧头长度
		public IntPtr pFrameBody; //帧含数据
		public uint nBodyLength;//含数据长度

		public uint dwFrameNum; /* 帧号 */
		public uint nDeinterlace;  /* CIF.D1的解交织标记*/
		/// <summary>
		/// A byte, so frame rate is limited to 0 to 255 even though the stated range is 0 to 32.
		/// </summary>
		public byte nFrameRate; /* 帧率［0-32］*/
		public byte nMediaFlag; /* 扩大位，［ 0 ～ 255］*/
		public ushort nWidth; /* 视频宽度*/
		public ushort nHeight;  /* 视频高度*/
		public ushort nSamplesPerSec;  /* 采样率*/
		public byte nBitsPerSample; /* 采样位数*/
		public byte nChannels;  /*通道数*/

		public ushort nYear; //	年
		public ushort nMonth; //	月
		public ushort nDay; //	日
		public ushort nHour; //	时
		public ushort nMinute;//	分
		public ushort nSecond; //	秒
		/// <summary>
		/// Accumulates across frames rather than restarting per file.
		/// </summary>
		public uint dwTimeStamp; //	时间戳(绝对TTC，中间一直累加。)/取值范围 1~？
		public ushort nMSecond; //	相对 dwDateTime 的毫秒
		public ushort nReserved; //保留

		/// <summary>
		/// Reserved arrays must keep their lengths of 3 and 2 so that bValid stays at the right
		/// offset.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public uint[] Reserved; //保留
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public ushort[] sReverved; //保留

		public uint bValid;   /* 用bit来表明数据是否从前一个关键帧到现在是不是完整的 */
	}
}
