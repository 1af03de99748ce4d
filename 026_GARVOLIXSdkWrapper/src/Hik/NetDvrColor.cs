namespace GARVOLIX.SdkWrapper.Hik
{

    /// <summary>
    /// 视频参数
    /// </summary>
    public struct NetDvrColor
    {
        /// <summary>
        /// 亮度, 0-255
        /// </summary>
        public byte Brightness;

        /// <summary>
        /// 对比度, 0-255
        /// </summary>
        public byte Contrast;

        /// <summary>
        /// 饱和度, 0-255
        /// </summary>
        public byte Saturation;

        /// <summary>
        /// 色调, 0-255
        /// </summary>
        public byte Hue;
    }
}
