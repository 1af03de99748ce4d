namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 实时音视频数据的回调委托.
    /// </summary>
    /// <param name="realHandle">当前的预览句柄</param>
    /// <param name="dataType">数据类型</param>
    /// <param name="buffer">存放数据的缓冲区指针</param>
    /// <param name="bufferSize">缓冲区大小</param>
    /// <param name="pUser">用户数据</param>
    public delegate void FRealDataCallBack(int realHandle, uint dataType, nint buffer, uint bufferSize, nint pUser);
}
