namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
    /// <summary>
    /// 媒体流类型
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// Same values as the nType field of FrameInfo; only 0 to 3 are named.
        /// </summary>
        FrameTypeUnknown = 0,
        FrameTypeVideo = 1,
        FrameTypeAudio = 2,
        FrameTypeData = 3,

        // Names the callers in other parts use for the members above.
        MT_Video = FrameTypeVideo
    }
}
