namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 媒体信息回调时获得的媒体信息
    /// </summary>
    public struct MediaInfo
    {
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 高度
        /// </summary>
        public int Heigth;
        /// <summary>
        /// 帧速
        /// </summary>
        public int FrameRate;
        /// <summary>
        /// 通道数
        /// </summary>
        public int Channel;
        /// <summary>
        /// Audio fields; the width and height fields above describe video.
        /// </summary>
        public int BitPerSample;
        public int SamplesPerSec;
    }
}
