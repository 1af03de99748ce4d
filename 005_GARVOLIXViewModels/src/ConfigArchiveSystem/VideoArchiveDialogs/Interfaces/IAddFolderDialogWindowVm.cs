/*
 * Declares the add-folder dialog window: a title and its content view model.
 */
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    public interface IAddFolderDialogWindowVm
    {
        string Title { get; }

        IAddFolderDialogControlVm AddFolderDialogControlVm { get; }
    }
}
