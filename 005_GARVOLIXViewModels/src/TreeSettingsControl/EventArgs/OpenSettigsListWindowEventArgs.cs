/*
 * Event data carrying an ITreeSettingsDialogWindowVm instance, set once in the constructor and
 * exposed read-only to event handlers.
 */
using System;
using GARVOLIX.ViewModels.TreeSettingsDialog;

namespace GARVOLIX.ViewModels.TreeSettingsControl.EventArgs
{
    public class OpenSettigsListWindowEventArgs : System.EventArgs
    {
        public ITreeSettingsDialogWindowVm WindowVm { get; private set; }

        public OpenSettigsListWindowEventArgs(ITreeSettingsDialogWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
