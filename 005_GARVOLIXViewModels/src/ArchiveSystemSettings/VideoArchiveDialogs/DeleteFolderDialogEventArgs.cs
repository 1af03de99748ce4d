/*
 * Carries a delete-folder dialog window view model to event handlers; the constructor sets it once
 * and it is read-only from outside.
 */
using System;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class DeleteFolderDialogEventArgs : EventArgs
    {
        public IDeleteFolderDialogWindowVm WindowVm { get; private set; }
        public DeleteFolderDialogEventArgs(IDeleteFolderDialogWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
