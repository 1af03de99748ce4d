/*
 * Archive view model exposing its player control and an OpenWindow event.
 */
using System;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public interface IArchiveVm
    {
        IPlayerControlVm PlayerVm { get;}
        event EventHandler OpenWindow;
    }
}
