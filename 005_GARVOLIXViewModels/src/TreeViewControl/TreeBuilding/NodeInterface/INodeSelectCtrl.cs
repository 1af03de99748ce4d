namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that can be added to the selection with Ctrl+click.
    /// </summary>
    public interface INodeSelectCtrl
    {
    }
}
