/*
 * Player window with a minimize command, a CloseWindow event and a settable width and height.
 */
using DevExpress.Xpf.Mvvm;
using System;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public interface IPlayerWindowVm
    {
        DelegateCommand MinimizeCommand { get; }
        event EventHandler CloseWindow;
        double Width { get; set; }
        double Height { get; set; }
    }
}
