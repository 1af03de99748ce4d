/*
 * Event args that carry an add-folder window view model. The edit-folder window view model derives
 * from them, so it exposes the wrapped window as WindowVm alongside its own folder control view
 * model and a localized edit title.
 */
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    public class AddFolderDialogEventArgs : System.EventArgs
    {
        public IAddFolderDialogWindowVm WindowVm { get; private set; }

        public AddFolderDialogEventArgs(IAddFolderDialogWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }

    public class EditFolderDialogWindowVm : AddFolderDialogEventArgs, IEditFolderDialogWindowVm, IAddFolderDialogWindowVm
    {
        public EditFolderDialogWindowVm(IAddFolderDialogWindowVm windowVm, IAddFolderDialogControlVm addFolderDialogControlVm)
            : base(windowVm)
        {
            AddFolderDialogControlVm = addFolderDialogControlVm;
        }

        public string Title
        {
            get { return Resources.EditFolderDialogWindowVm_Title; }
        }

        public IAddFolderDialogControlVm AddFolderDialogControlVm { get; private set; }
    }
}
