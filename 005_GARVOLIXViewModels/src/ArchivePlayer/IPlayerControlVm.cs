/*
 * Player control with a maximize command, a visibility flag and an OpenWindow event.
 */
using DevExpress.Xpf.Mvvm;
using System;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public interface IPlayerControlVm
    {
        DelegateCommand MaximizeCommand { get;}

        bool IsVisible { get; set; }

        event EventHandler OpenWindow;
    }
}
