using System;
using System.Collections;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    /// <summary>
    /// Order in which a tree walk yields the nodes.
    /// </summary>
    public enum NodeVisiting
    {
        /// <summary>
        /// A node before its children.
        /// </summary>
        Preorder,

        /// <summary>
        /// A node after its children.
        /// </summary>
        Postorder
    }

    /// <summary>
    /// Walks a forest depth first: the roots given and, for each node, the children the
    /// selector returns (a null child list is a leaf).
    /// </summary>
    public class GenericEnumerable<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> _roots;
        private readonly Func<T, IEnumerable<T>> _children;
        private readonly NodeVisiting _visiting;

        public GenericEnumerable(IEnumerable<T> roots, Func<T, IEnumerable<T>> children, NodeVisiting visiting)
        {
            _roots = roots;
            _children = children;
            _visiting = visiting;
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (_roots == null)
                yield break;

            foreach (var root in _roots)
            {
                foreach (var node in Walk(root))
                    yield return node;
            }
        }

        private IEnumerable<T> Walk(T node)
        {
            if (_visiting == NodeVisiting.Preorder)
                yield return node;

            var children = _children(node);
            if (children != null)
            {
                foreach (var child in children)
                {
                    foreach (var descendant in Walk(child))
                        yield return descendant;
                }
            }

            if (_visiting == NodeVisiting.Postorder)
                yield return node;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Accepts the tree node whose data equals the data searched for (ItemData.CheckEquality:
    /// same type and EqualsTo).
    /// </summary>
    public class NodeDataSearchVisitor
    {
        private readonly ItemData _nodeData;

        public NodeDataSearchVisitor(ItemData nodeData)
        {
            _nodeData = nodeData;
        }

        public bool VisitNode(NodeViewData node)
        {
            return node != null && ItemData.CheckEquality(node.NodeData, _nodeData);
        }
    }
}

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    /// <summary>
    /// Search of a tree by node data, callable on the node collections themselves.
    /// </summary>
    public static class TreeNodesExtensions
    {
        /// <summary>
        /// The first node, in preorder over the given nodes and their descendants, whose data
        /// equals nodeData; null when there is none (see TreeHelper.GetNodeByData).
        /// </summary>
        public static NodeViewData GetNodeByData(this IEnumerable<NodeViewData> nodes, ItemData nodeData)
        {
            return TreeHelper.GetNodeByData(nodes, nodeData);
        }
    }
}
