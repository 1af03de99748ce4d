namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 异常消息回调
    /// </summary>
    /// <param name="messageType">message类型</param>
    /// <param name="userId">NET_DVR_Login返回的用户ID</param>
    /// <param name="handle">对应的异常类型 
    /// 预览异常、升级异常、回放异常、实时对讲异常、语音对讲异常、预览重连成功、回放异常、透明通道异常；对应的句柄：NET_DVR_RealPlay、NET_DVR_Upgrade、NET_DVR_PlayBack、NET_DVR_VoiceCom、NET_DVR_VoiceCom、NET_DVR_RealPlay、NET_DVR_PlayBack、NET_DVR_SerialStart
    /// 	布防异常、报警上传重连成功；对应的句柄：NET_DVR_SetupAlarmChan_V30或者NET_DVR_SetupAlarmChan
    /// 	目前只有本地备份的错误码是-1，需要用户根据错误码处理错误，GetLastError 获得LASTERROR就是目前唯一的错误码
    /// 其他操作异常、报警上传重连成功；对应句柄：NULL
    /// </param>
    /// <param name="pUser">用户数据</param>
    public delegate void FExceptionCallBack(HikExceptionMessageTypes messageType,
                                            int userId,
                                            int handle,
                                            nint pUser);
}
