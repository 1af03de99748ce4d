/*
 * Two ability codes held as plain values; the enum has no [Flags].
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    public enum SystemAbilityTypes
    {
        Watermark = 0x11,

        DevallInfo = 0x1A
    }
}
