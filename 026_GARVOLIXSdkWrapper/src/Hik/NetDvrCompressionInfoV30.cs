using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 码流压缩参数 (NET_DVR_COMPRESSION_INFO_V30): one stream of NetDvrCompressionCfgV30.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrCompressionInfoV30
    {
        /// <summary>
        /// 码流类型 0-视频流, 1-复合流
        /// </summary>
        public byte byStreamType;
        /// <summary>
        /// 分辨率
        /// </summary>
        public byte byResolution;
        /// <summary>
        /// 码率类型 0:变码率, 1:定码率
        /// </summary>
        public byte byBitrateType;
        /// <summary>
        /// 图象质量
        /// </summary>
        public byte byPicQuality;
        /// <summary>
        /// 视频码率
        /// </summary>
        public uint dwVideoBitrate;
        /// <summary>
        /// 帧率
        /// </summary>
        public uint dwVideoFrameRate;
        /// <summary>
        /// I帧间隔
        /// </summary>
        public ushort wIntervalFrameI;
        public byte byIntervalBPFrame;
        public byte byres1;
        /// <summary>
        /// 视频编码类型
        /// </summary>
        public byte byVideoEncType;
        /// <summary>
        /// 音频编码类型
        /// </summary>
        public byte byAudioEncType;
        /// <summary>
        /// 视频编码复杂度
        /// </summary>
        public byte byVideoEncComplexity;
        public byte byEnableSvc;
        public byte byFormatType;
        public byte byAudioBitRate;
        public byte bySteamSmooth;
        public byte byAudioSamplingRate;
        public byte bySmartCodec;
        public byte byres;
        public ushort wAverageVideoBitrate;
    }
}
