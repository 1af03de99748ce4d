namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Marker of a node that can be selected as a range with Shift+click.
    /// </summary>
    public interface INodeSelectShift
    {
    }
}
