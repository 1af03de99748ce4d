namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that can be dragged out of the tree (onto the surveillance grid or another tree).
    /// </summary>
    public interface INodeDragDrop
    {
    }
}
