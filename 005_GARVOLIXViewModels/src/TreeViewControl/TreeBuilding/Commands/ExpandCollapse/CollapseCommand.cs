/*
 * Collapse entry for the tree's command menu. CollapseCommand supplies the localized label and
 * takes its register rule from ExpandCollapseCommandBase. CollapseHandler always allows execution
 * and asks the tree view model to collapse the nodes of the given item.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ExpandCollapse
{
    public class CollapseCommand:ExpandCollapseCommandBase
    {
        #region public

        public override string Text
        {
            get
            {
                return Resources.TreeViewModel_NodeViewBase_Collapse;//"Свернуть"
            }
        }

        #endregion

    }

    public class CollapseHandler:ICommandHandler
    {
        #region public

        public bool CanExecute(ItemData data)
        {
              return true;
        }

        public void Execute(ITreeViewControlVm treeControlVm, ItemData data)
        {
            treeControlVm.CollapseNodes(data);
        }

        #endregion
    }
}
