/*
 * Wraps the delete-folder dialog's control view model, given once at construction, together with a
 * window title from resources for the dialog window to bind.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class DeleteFolderDialogWindowVm : IDeleteFolderDialogWindowVm
    {
        public DeleteFolderDialogWindowVm(IDeleteFolderDialogControlVm controlVM)
        {
            DeleteFolderDialogControlVm = controlVM;
        }

        public string Title
        {
            // Looked up on every read; nothing is cached.
            get { return Resources.DeleteFolderDialogWindowVm_Title; }
        }

        public IDeleteFolderDialogControlVm DeleteFolderDialogControlVm { get; private set; }
    }
}
