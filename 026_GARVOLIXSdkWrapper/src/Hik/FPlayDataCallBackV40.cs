namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 回放回调函数
    /// </summary>
    /// <param name="playHandle">指定回放句柄</param>
    /// <param name="dataType">数据类型，具体参考“数据类型”</param>
    /// <param name="buffer">存放数据的缓冲区指针</param>
    /// <param name="bufSize">缓冲区大小</param>
    /// <param name="pUser">用户数据</param>
    public delegate void FPlayDataCallBackV40(int playHandle, RawDataType dataType, nint buffer, uint bufSize, nint pUser);
}
