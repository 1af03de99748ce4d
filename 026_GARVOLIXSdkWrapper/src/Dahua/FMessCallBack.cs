using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
	/// <summary>
	/// DevicesAlarm数据处理回调函数
	/// </summary>
	/// <param name="dahuaAlarmTypes">事件类型</param>
	/// <param name="loginId">登录id</param>
	/// <param name="buf">处理数据Buffer首地址指针</param>
	/// <param name="bufLen">返回数据区长度</param>
	/// <param name="dvrIp">dvrIp</param>
	/// <param name="dvrPort">dvrPort</param>
	/// <param name="dwUser">用户参数</param>
	/// <returns></returns>
	public delegate bool FMessCallBack(DahuaAlarmTypes dahuaAlarmTypes,int loginId, IntPtr buf,uint bufLen, String dvrIp,int dvrPort, uint dwUser);
}
