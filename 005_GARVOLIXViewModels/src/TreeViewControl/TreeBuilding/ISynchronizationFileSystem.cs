/*
 * Exposes a single path string.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public interface ISynchronizationFileSystem
    {
        string Path { get; }
    }
}
