/*
 * Loading placeholder node with a resource caption and hint, Empty status, no provider data and no
 * node data, so it gets no commands.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    public class NodeViewDataFakeLoad:NodeViewData {
        public NodeViewDataFakeLoad()
            : base(Resources.TreeViewModel_NodeViewDataFakeLoad_Caption, Resources.TreeViewModel_NodeViewDataFakeLoad_Hint, "", "", null, NodeStatus.Empty, null) { }
    }
}
