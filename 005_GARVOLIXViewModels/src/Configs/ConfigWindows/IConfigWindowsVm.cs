/*
 * Main tab for window settings, pairing the user-window list with the window-configuration list.
 */
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigWindowsVm : ITabMain
    {
        IConfigUserWindowListVm ConfigUserWindowListVm { get; }
        IConfigWindowListVm ConfigWindowListVm { get; }
    }
}
