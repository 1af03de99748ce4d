using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// 主机配置信息
	/// </summary>
	public struct DhRemoteHost
	{
        /// <summary>
        /// 是否有效
        /// </summary>
		public byte Enable;	        
        /// <summary>
        /// 是否启用辅助主机 
        /// </summary>
		public byte Assistant;   
        /// <summary>
        ///  主机端口 
        /// </summary>
		public ushort HostPort;   
        /// <summary>
        /// 主机IP地址
        /// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
		public string HostIPAddr;		    
        /// <summary>
        /// 登录主机用户名
        /// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
		public string HostUser;     
        /// <summary>
        ///  登录密码
        /// </summary>
		[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32)]
		public string HostPassword;
	}
}
