namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// Speed step codes of SDK_PLAY_BACK_FAST / SDK_PLAY_BACK_SLOW (see SdkPlayBackAction): the
    /// codes 0, 4, 8, 12, 16, 20 stand for 1, 2, 4, 8, 16, 24 times.
    /// </summary>
    public enum SdkFastPlayRange
    {
        NET_FAST_2X = 4,
    }
}
