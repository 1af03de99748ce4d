namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Reason passed to FAviConvertCallback.
    /// </summary>
    public enum MediaChangeType
    {
        /// <summary>
        /// 帧速率改变
        /// </summary>
        FrameRate = 1,
        /// <summary>
        /// 分辨率改变
        /// </summary>
        Resolution = 2,
    }
}
