using System.Runtime.InteropServices;
namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	///DSP所支持的能力描述集
	/// </summary>
	public struct DhDspEncodecap
	{
		//视频制式掩码
		//bit0~bit2 表示第0~2种视频制式, 0: NTSC, 1: PAL
		//bit3      表示支持的自适应制式 
		public uint VideoStandardMask;
		//分辨率掩码
		public SupportedImageSizes ImageSizeMask;
		//编码模式掩码
		public SupportedEncodeModes EncodeModeMask;
		//整机码流能力，指打开所有通道时各个通道所支持的的码流总值
		public uint StreamCap;
		//辅码流分辨率掩码
		[MarshalAs( UnmanagedType.ByValArray,SizeConst = 8 )]
		public SupportedImageSizes[ ] ImageSizeMaskAssi;
		// DSP编码能力，最大支持CIF 25/30帧总数
		public uint MaxEncodePower;
		// DSP支持的最大的编码通道
		public ushort MaxSupportChannel;
		// DSP支持同时配置的最大编码通道数，0表示不限制，可以全部同时配置	
		public ushort ChannelMaxSetSync;
	}
}
