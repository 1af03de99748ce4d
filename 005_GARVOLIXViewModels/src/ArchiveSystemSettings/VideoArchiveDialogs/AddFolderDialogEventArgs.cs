/*
 * Carries an add-folder dialog window view model to event handlers; the constructor sets it once
 * and it is read-only from outside.
 */
using System;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class AddFolderDialogEventArgs : EventArgs
    {
        public IAddFolderDialogWindowVm WindowVm { get; private set; }
        public AddFolderDialogEventArgs(IAddFolderDialogWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
