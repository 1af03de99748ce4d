namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 打开视频码流的模式
    /// </summary>
    public enum StreamOpenModes : uint
    {
        /// <summary>
        /// 实时码流
        /// </summary>
        RealTime = 0,

        /// <summary>
        /// 文件码流
        /// </summary>
        File,

        // Names the callers in other parts use for the members above.
        STREAME_FILE = File,
        StreamMode = File
    }
}
