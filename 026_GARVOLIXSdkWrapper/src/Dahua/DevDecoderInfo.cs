using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// 解码器信息
	/// </summary>
	public struct DevDecoderInfo
	{
		/// <summary>
		/// 解码器类型
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
		public string szDecType;
		/// <summary>
		/// 支持Monitor数
		/// </summary>
		public int nMonitorNum;	
		/// <summary>
		/// 支持的连接数
		/// </summary>
		public int nEncoderNum;	
		/// <summary>
		/// 支持Monitor分割类型
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
		public byte[ ] szSplitMode;	
		/// <summary>
		/// 各监视通道开启情况
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
		public byte[ ] bMonitorEnable;						
		//TV-OUT有可能被解码器用于控制消息的输出
		//0-TVOUT 开启 ，1- 关闭
		public byte bTVTipDisplay;	
		/// <summary>
		/// Padding so that byLayoutEnable starts 4 bytes after bTVTipDisplay.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 3 )]
		public byte[ ] reserved1;
		//分画面模式下对应的选项(按位运算)(支持codec上线下发)
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 48 )]
		public byte[ ] byLayoutEnable;		
		/// <summary>
		/// Trailing reserved bytes keep the managed size equal to the native one.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 12 )]
		public byte[ ] reserved;						//保留字节
	};

}
