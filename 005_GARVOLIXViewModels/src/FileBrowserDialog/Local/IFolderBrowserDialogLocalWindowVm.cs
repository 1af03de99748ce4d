/*
 * Local folder-browser window, exposing its content view model next to the title.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Local
{
    public interface IFolderBrowserDialogLocalWindowVm : IFolderBrowserDialogWindowVmBase
    {
        IFolderBrowserDialogLocalControlVm FolderBrowserDialogControlVm { get; }
    }
}
