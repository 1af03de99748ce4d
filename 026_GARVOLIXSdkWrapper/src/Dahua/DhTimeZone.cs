namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 时区
    /// </summary>
    public enum DhTimeZone
    {
        /// <summary>
        /// Values are the device's own zone indexes from 0 to 32, not hour offsets.
        /// </summary>
        TimeZone0 = 0,
        TimeZone1,
        TimeZone2,
        TimeZone3,
        TimeZone4,
        TimeZone5,
        TimeZone6,
        TimeZone7,
        TimeZone8,
        TimeZone9,
        TimeZone10,
        TimeZone11,
        TimeZone12,
        TimeZone13,
        TimeZone14,
        TimeZone15,
        TimeZone16,
        TimeZone17,
        TimeZone18,
        TimeZone19,
        TimeZone20,
        TimeZone21,
        TimeZone22,
        TimeZone23,
        TimeZone24,
        TimeZone25,
        TimeZone26,
        TimeZone27,
        TimeZone28,
        TimeZone29,
        TimeZone30,
        TimeZone31,
        TimeZone32
    }
}
