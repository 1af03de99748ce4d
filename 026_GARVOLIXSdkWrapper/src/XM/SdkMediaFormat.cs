/*
 * Video and audio format descriptions, each paired with a one-byte enable flag.
 */
namespace GARVOLIX.SdkWrapper.XM
{
    public struct SdkMediaFormat
    {
        public SdkVideoFormat vfFormat; // 视频媒体属性
        public SdkAudioFormat afFormat; // 音频数据格式
        public byte bVideoEnable;       // 是否使能视频
        public byte bAudioEnable;       // 是否使能音频
    }
}
