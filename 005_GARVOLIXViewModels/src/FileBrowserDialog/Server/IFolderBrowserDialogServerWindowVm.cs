/*
 * Server folder-browser window, exposing its content view model next to the title.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Server
{
    public interface IFolderBrowserDialogServerWindowVm : IFolderBrowserDialogWindowVmBase
    {
        IFolderBrowserDialogServerControlVm FolderBrowserDialogControlVm { get; }
    }
}
