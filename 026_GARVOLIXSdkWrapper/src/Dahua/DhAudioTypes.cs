namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Audio codec byte of <see cref="DhVideoencOpt.FormatTag"/> (DH_TALK_CODING_TYPE).
    /// </summary>
    public enum DhAudioTypes : byte
    {
        Default = 0,
        PCM = 1,
        G711A = 2,
        AMR = 3,
        G711U = 4,
        G726 = 5,
        G723_53 = 6,
        G723_63 = 7,
        AAC = 8
    }
}
