/*
 * Declares the delete-folder dialog window: a title and its content view model.
 */
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    public interface IDeleteFolderDialogWindowVm
    {
        string Title { get; }

        IDeleteFolderDialogControlVm DeleteFolderDialogControlVm { get; }
    }
}
