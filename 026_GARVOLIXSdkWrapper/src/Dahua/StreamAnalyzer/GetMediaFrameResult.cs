namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
    /// <summary>
    /// 从缓冲区中提取一帧媒体数据的结果
    /// </summary>
    public enum GetMediaFrameResult
    {
        /// <summary>
        /// Only -1 is a failure; BufferAreaNull takes the value 1 because it follows 0.
        /// </summary>
        Failed = -1,
        Successfull = 0,
        BufferAreaNull,

        // Names the callers in other parts use for the members above.
        GMF_NoAvalilabeData = BufferAreaNull
    }
}
