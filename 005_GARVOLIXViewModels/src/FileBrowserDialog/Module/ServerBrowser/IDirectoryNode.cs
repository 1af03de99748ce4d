/*
 * A server-side directory node: its server configuration, name and path.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
    public interface IDirectoryNode
    {
        clConfigServer Server { get; }

        string Name { get; }

        string Path { get; }
    }
}
