/*
 * Lists the six hotkeys a video cell can bind, numbered 1 through 6.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    public enum HotKeysForCellVideo
    {
        LeftShift = 0x1,
        LeftCtrl = 0x2,
        RightShift = 0x3,
        RightCtrl = 0x4,
        Space = 0x5,
        Enter = 0x6
    }
}
