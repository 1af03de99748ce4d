/*
 * Expand counterpart of the collapse command. ExpandCommand gives the localized label and takes
 * its register rule from ExpandCollapseCommandBase. ExpandHandler can always run and passes the
 * item to the tree view model's ExpandNodes.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ExpandCollapse
{
    public class ExpandCommand:ExpandCollapseCommandBase
    {
        #region public

        public override string Text
        {
            get
            {
                return Resources.TreeViewModel_NodeViewBase_Expand;//"Развернуть"
            }
        }

        #endregion
    }

    public class ExpandHandler:ICommandHandler
    {
        #region public

        public bool CanExecute(ItemData data)
        {
            return true;
        }

        public void Execute(ITreeViewControlVm treeControlVm, ItemData data)
        {
            treeControlVm.ExpandNodes(data);
        }

        #endregion
    }
}
