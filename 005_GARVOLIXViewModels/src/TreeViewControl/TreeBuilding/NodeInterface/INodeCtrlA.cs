namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that Ctrl+A selects (see MultiSelectionHelper).
    /// </summary>
    public interface INodeCtrlA
    {
    }
}
