/*
 * Declares a window that hosts the window-configuration editor and raises an apply event.
 */
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigWindowEditWindowVm
    {
        IConfigWindowEditVm ConfigWindowEditVm { get; }
        event EventHandler OnApply;
    }
}
