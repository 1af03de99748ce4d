namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    /// <summary>
    /// Состояние НОДА
    /// </summary>
    public enum NodeStatus
    {
        /// <summary>
        /// Empty is the default value. CollapsedWithFakeNode stands for children not yet loaded,
        /// shown as a placeholder so the expander appears.
        /// </summary>
        Empty = 0,
        CollapsedWithChildren = 1,
        ExpandedWithChildren = 2,
        CollapsedWithFakeNode = 3,

        /// <summary>
        /// The states below need no loading step in TreeNodeCreator: the node keeps its expander
        /// and gets its children when it is expanded. Expanded/Collapsed are used by the record
        /// trees, Checked/UnAvailable by the perimeter trees for server nodes.
        /// </summary>
        Expanded = 4,
        Collapsed = 5,
        Checked = 6,
        UnAvailable = 7
    }
}
