using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    public class TreeHelper
    {
        /// <summary>
        /// Preorder walk over all top nodes and their descendants; returns the first node the
        /// visitor accepts, or null when none does.
        /// </summary>
        public static NodeViewData GetNodeByData(IEnumerable<NodeViewData> topNode, ItemData nodeData)
        {
            var visitor = new NodeDataSearchVisitor(nodeData);
            var curTreeProvider =
                new GenericEnumerable<NodeViewData>(topNode, d => d.Nodes, NodeVisiting.Preorder);
            foreach (NodeViewData curNode in curTreeProvider)
            {
                if (visitor.VisitNode(curNode))
                    return curNode;
            }
            return null;
        }
    }
}
