/*
 * Reports whether a local directory node can be edited.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
    public interface IDirectoryEditable
    {
        bool IsEditable { get; }
    }
}
