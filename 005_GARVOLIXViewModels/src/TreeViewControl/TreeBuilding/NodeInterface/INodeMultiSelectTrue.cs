namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that joins a multiple selection of nodes of its own kind.
    /// </summary>
    public interface INodeMultiSelectTrue
    {
    }
}
