namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 报警信息回调函数
    /// </summary>
    /// <param name="hikAlarmCommand">报警信息类型</param>
    /// <param name="dvrAlarmer">报警设备的信息，包括设备序列号，IP地址，报警上传的时间等。</param>
    /// <param name="alarmInfoBuf">报警信息的内容结构体，结构体的类型根据报警信息类型lCommand而不同。</param>
    /// <param name="bufLen">alarmInfo的缓冲区大小(字节)</param>
    /// <param name="pUser">用户数据</param>
    public delegate void FMsgCallBack(HikAlarmCommands hikAlarmCommand,
                                      ref NetDvrAlarmer dvrAlarmer,
                                      nint alarmInfoBuf,
                                      uint bufLen,
                                      nint pUser);
}
