/*
 * Wraps the add-folder dialog's control view model, given once at construction, together with a
 * window title from resources for the dialog window to bind.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using System.Windows;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class AddFolderDialogWindowVm : IAddFolderDialogWindowVm
    {
        public AddFolderDialogWindowVm(IAddFolderDialogControlVm controlVm)
        {
            AddFolderDialogControlVm = controlVm;
        }

        public string Title
        {
            // Looked up on every read; nothing is cached.
            get { return Resources.AddFolderDialogWindowVm_Title; }
        }

        public IAddFolderDialogControlVm AddFolderDialogControlVm { get; private set;}
        
    }
}
