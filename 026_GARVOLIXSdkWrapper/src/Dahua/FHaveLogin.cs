using System;
using System.Text;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// 登录函数类型
	/// </summary>
	public delegate void FHaveLogin(int loginId, StringBuilder ip, int port, int bOnline, NetDeviceInfoEx netDeviceInfoEx, int error, IntPtr dwUser, IntPtr reserved);
}
