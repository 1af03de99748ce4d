/*
 * Fills a node's children according to its Status. It can load them from the node's provider, add
 * a single fake placeholder, mark the node childless, or expand the node and load. Loading runs
 * CreateNode on each returned child, so children with CollapsedWithChildren or
 * ExpandedWithChildren status are loaded recursively within the same call. CollapsedWithFakeNode
 * stops the descent until AddChildNodes is called for that node.
 */
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl {
    /// <summary>
    /// класс получает ноды для заданного провайдера
    /// </summary>
    public class TreeNodeCreator {
        /// <summary>
        /// Loads real children on demand; Nodes is cleared first, so a fake placeholder is
        /// replaced.
        /// </summary>
        public void AddChildNodes(NodeViewData parentNodeData) {
            LodeNodes(parentNodeData, true);
        }

        /// <summary>
        /// Формирует заголовок для заданной ноды (parameter 2 , в зависимости от ее состояния: (сХфайлами, сФейками,без).
        /// заполняет для нее субноды , нодами, полученными от провайдера  и/или фейком.
        /// </summary>
        /// <param name="nodeProvider">провайдер данных для получения нод</param>
        /// <param name="parentNodeData">нода, для которой создаются ноды</param>
        /// <returns></returns>
        public NodeViewData CreateNode(INodeProvider nodeProvider, NodeViewData parentNodeData) {
                switch (parentNodeData.Status) {
                    case NodeStatus.CollapsedWithChildren:
                        LodeNodes(parentNodeData, true);
                        break;
                    case NodeStatus.CollapsedWithFakeNode:
                        var nodeFake = NodeViewData.GetFakeNode();
                        parentNodeData.Nodes.Add(nodeFake);
                        break;
                    case NodeStatus.Empty:
                        parentNodeData.HasItems = false;
                        break;
                    case NodeStatus.ExpandedWithChildren:
                        parentNodeData.IsExpanded = true;
                        LodeNodes(parentNodeData, true);
                        break;
                }
            
            return parentNodeData;
        }

        private void LodeNodes(NodeViewData parentNodeData, bool isAddToParent) {
            parentNodeData.IsLoading = true;
            parentNodeData.IsLoaded = false;
            // Reads ProviderData.Provider, so any node reaching this point needs ProviderData set;
            // a null value throws NullReferenceException.
            var nodeProvider = parentNodeData.ProviderData.Provider;
            var nodes = nodeProvider.GetNodes(parentNodeData);

            if (isAddToParent) {
                parentNodeData.Nodes.Clear();
            }

            if (nodes != null) {
                // A null result leaves HasItems as it was and Nodes empty after the clear; an
                // empty list sets HasItems false.
                parentNodeData.HasItems = nodes.Count > 0;
                foreach (var childNode in nodes)
                {
                    var childNodeView = CreateNode(nodeProvider, childNode);
                    // Children of a RootNodeData node get no Parent, so top-level nodes report
                    // HasParent false.
                    childNodeView.Parent = parentNodeData.NodeData.GetType() == typeof(RootNodeData)?null:parentNodeData;

                    // Each child starts with its parent's check state.
                    childNodeView.IsChecked = parentNodeData.IsChecked;
                    if (isAddToParent)
                        new TreeHelper().AddNodeSort(childNodeView, parentNodeData.Nodes);
                }
            }
            parentNodeData.IsLoading = false;
            parentNodeData.IsLoaded = true;
        }
    }
}
