namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 下载发送码流优先配置
    /// </summary>
    public struct DhdevDownloadStrategy
    {
        /// <summary>
        /// 结构大小
        /// </summary>
        public uint Size;
        /// <summary>
        /// 是否使能
        /// </summary>
        public int Enable;
    }
}
