/*
 * Byte-sized reboot day codes: 0 never, 1 daily, then 2 Sunday through 8 Saturday.
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 自动复位的时间类型
    /// </summary>
    public enum RebootDayType:byte
    {
        Never = 0,
        EveryDay,
        EverySunday,
        EveryMonday,
        EveryTuesday,
        EveryWednesday,
        EveryThursday,
        EveryFriday,
        EverySaturday
    }
}
