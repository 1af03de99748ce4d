namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that never has children: it gets no expand or collapse commands.
    /// </summary>
    public interface INodeLeaf
    {
    }
}
