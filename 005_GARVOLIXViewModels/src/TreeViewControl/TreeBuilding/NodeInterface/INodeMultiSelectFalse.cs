namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that is always selected alone: selecting it clears the rest of the selection.
    /// </summary>
    public interface INodeMultiSelectFalse
    {
    }
}
