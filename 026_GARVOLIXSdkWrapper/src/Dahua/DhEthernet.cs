using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// 网络配置信息
	/// </summary>
	public struct DhEthernet
	{
		/// <summary>
		/// 主机IP地址
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
		public string DevIPAddr;	 
		/// <summary>
		/// 主机IP掩码
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
		public string DevIPMask;	 
		/// <summary>
		/// 网管IP地址
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
		public string GatewayIP;                
		/// <summary>
		/// 网络接口选择(0, 10兆网卡1, 100兆网卡2, 自适应)
		/// </summary>
		public byte NetInterface;        
		/// <summary>
		/// 传输介质模式(仅TCP产品可选)
		/// </summary>
		public byte TranMedia;           	
		/// <summary>
		/// IP定义是否有效
		/// </summary>
		public byte Valid;                 
		/// <summary>
		/// 0:不是默认网卡,1:默认网卡
		/// </summary>
		public byte DefaultEth;
		/// <summary>
		/// MAC地址
		/// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 40 )]
		public string MACAddr;	
	};
}
