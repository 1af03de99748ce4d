/*
 * Declares the shared window for folder-browser dialogs; it exposes only a title.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog
{
    public interface IFolderBrowserDialogWindowVmBase
    {
        string Title { get; }
    }
}
