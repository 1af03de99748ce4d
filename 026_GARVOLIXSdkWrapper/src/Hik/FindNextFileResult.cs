namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 查找文件返回值类型
    /// </summary>
    public enum FindNextFileResult : int
    {
        /// <summary>
        /// 查找文件时发生错误.
        /// </summary>
        IsFailed = -1,

        /// <summary>
        /// 成功读取到文件信息.
        /// </summary>
        FileSuccess = 1000,

        /// <summary>
        /// 没有找到文件,结束.
        /// </summary>
        FileNoFind = 1001,

        /// <summary>
        /// 正在查找文件,请等待.
        /// </summary>
        IsFinding = 1002,

        /// <summary>
        /// 已经读取了所有的文件,结束.
        /// </summary>
        NoMoreFile = 1003,

        /// <summary>
        /// 查找文件的时候异常.
        /// </summary>
        FileException = 1004,

        // Names the callers in other parts use for the members above.
        NET_DVR_FILE_SUCCESS = FileSuccess,
        Success = FileSuccess,
        NextFile = FileSuccess,
        NET_DVR_ISFINDING = IsFinding,
        IsRunning = IsFinding,
        SearchLimited = IsFinding
    }
}
