namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
    /// <summary>
    /// 码流类型
    /// </summary>
    public enum StreamType
    {
        /// <summary>
        /// Values 2 and 12 onward are unnamed here; New is 4 and the following members count up
        /// from Dhpt = 3.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Mpeg4码流
        /// </summary>
        Mpeg4,

        /// <summary>
        /// 大华压缩流
        /// </summary>
        Dhpt = 3,

        /// <summary>
        /// 新一代
        /// </summary>
        New,

        /// <summary>
        /// 哈杰
        /// </summary>
        Hb,

        /// <summary>
        /// 音频
        /// </summary>
        Audio,

        /// <summary>
        /// 标准(ps)
        /// </summary>
        Ps,

        /// <summary>
        /// 标准裸码流
        /// </summary>
        Dhstd,

        /// <summary>
        /// 微软流媒体集成框架
        /// </summary>
        Asf,

        /// <summary>
        /// 3gpp流媒体文件格式
        /// </summary>
        Stream3Gpp,

        /// <summary>
        /// imp格式
        /// </summary>
        Raw,

        /// <summary>
        /// Follows Raw, so its value is 11.
        /// </summary>
        Ts
    }
}
