/*
 * Reports whether a server-side directory node can be edited.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
    public interface IDirectoryEditable
    {
        bool IsEditable { get; }
    }
}
