/*
 * A local directory node, described by its name and path.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
    public interface IDirectoryNode
    {
        string Name { get; }

        string Path { get; }
    }
}
