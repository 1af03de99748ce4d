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
        CollapsedWithFakeNode = 3
    }
}
