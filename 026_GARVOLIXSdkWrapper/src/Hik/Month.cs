namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// Month of NetDvrTimePoint: the device counts months from 0, so January is 0 and December
    /// is 11. Based on uint, it takes 4 bytes like the WeekNo and WeekDay fields beside it.
    /// </summary>
    public enum Month : uint
    {
        January = 0,

        February = 1,

        March = 2,

        April = 3,

        May = 4,

        June = 5,

        July = 6,

        August = 7,

        September = 8,

        October = 9,

        November = 10,

        December = 11
    }
}
