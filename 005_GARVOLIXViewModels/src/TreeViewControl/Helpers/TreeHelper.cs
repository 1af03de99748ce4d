using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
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

        /// <summary>
        /// True when the node holds a placeholder (fake) child, i.e. its real children were never
        /// loaded.
        /// </summary>
        public static bool TestForFakeSubnode(NodeViewData node)
        {
            return node != null && node.Nodes.Any(child => child.NodeData is FakeNodeData);
        }

        /// <summary>
        /// The tree node under the mouse: the data context of the TreeViewItem that holds the
        /// event's original source, or null when the event did not come from a tree item.
        /// </summary>
        public static NodeViewData GetNodeViewData(RoutedEventArgs e)
        {
            var element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is TreeViewItem))
            {
                element = element is Visual
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }
            var item = element as TreeViewItem;
            return item == null ? null : item.DataContext as NodeViewData;
        }

        /// <summary>
        /// A WPF image of a tree icon (PNG-encoded in memory); null for no icon.
        /// </summary>
        public static ImageSource GetImageStream(System.Drawing.Image image)
        {
            if (image == null)
                return null;

            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Inserts the node before the first sibling whose caption sorts after it (natural order,
        /// NodeViewDataComparerStr).
        /// </summary>
        public void AddNodeSort(NodeViewData node, IList<NodeViewData> nodes)
        {
            int index = 0;
            while (index < nodes.Count && NodeViewDataComparerStr.Compare(nodes[index], node) <= 0)
                index++;
            nodes.Insert(index, node);
        }

        /// <summary>
        /// Brings the children held in the tree in line with a freshly built list: nodes whose
        /// data is gone are removed, nodes with equal data are updated in place (keeping their
        /// expansion and selection, their children merged the same way) and new ones are added.
        /// </summary>
        public void AddOrUpdate(IList<NodeViewData> target, IList<NodeViewData> nodes, bool isSort)
        {
            if (nodes == null)
                return;

            foreach (var old in target.ToList())
            {
                if (!nodes.Any(node => ItemData.CheckEquality(node.NodeData, old.NodeData)))
                    target.Remove(old);
            }

            foreach (var node in nodes.ToList())
            {
                AddOrUpdateInto(target, node, isSort);
            }
        }

        /// <summary>
        /// Adds one node, or updates the node with equal data: under its Parent when it has one
        /// (the parent is looked up in the tree by its data), otherwise at the top level.
        /// </summary>
        public void AddOrUpdate(IList<NodeViewData> target, NodeViewData node, bool isSort)
        {
            if (node == null)
                return;

            var siblings = target;
            if (node.Parent != null)
            {
                var parent = GetNodeByData(target, node.Parent.NodeData) ?? node.Parent;
                node.Parent = parent;
                siblings = parent.Nodes;
            }
            AddOrUpdateInto(siblings, node, isSort);
        }

        private void AddOrUpdateInto(IList<NodeViewData> siblings, NodeViewData node, bool isSort)
        {
            var existing = siblings.FirstOrDefault(item => ItemData.CheckEquality(item.NodeData, node.NodeData));
            if (existing == null)
            {
                if (isSort)
                    AddNodeSort(node, siblings);
                else
                    siblings.Add(node);
                return;
            }

            existing.Update(node);
            var children = node.Nodes.ToList();
            foreach (var child in children)
                child.Parent = existing;
            AddOrUpdate(existing.Nodes, children, isSort);
        }
    }
}
