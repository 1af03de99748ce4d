namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 注册回调委托
    /// </summary>
    /// <param name="userId">注册的用户ID</param>
    /// <param name="result">注册的返回值，0:成功，1:失败</param>
    /// <param name="deviceInfo">设备信息指针(如果登录成功)</param>
    /// <param name="user">用户数据</param>
    public delegate void FLoginResult(int userId, uint result, DeviceInfoV30 deviceInfo, nint user);
}
