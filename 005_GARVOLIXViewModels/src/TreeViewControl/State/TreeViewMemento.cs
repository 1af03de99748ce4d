/*
 * Keeps a snapshot of a tree's node collection. It holds clones of the nodes rather than the live
 * collection's own instances, so adding or removing items in the live collection does not change
 * the snapshot.
 */
using System.Collections.Generic;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Linq;

namespace GARVOLIX.ViewModels.TreeViewControl.State
{
    public class TreeViewMemento
    {
        private readonly List<NodeViewData> _nodes = new List<NodeViewData>();

        public List<NodeViewData> Nodes { get { return _nodes; } }

        public TreeViewMemento(AsyncObservableCollection<NodeViewData> nodes)
        {
            _nodes = nodes.Select(node => node.Clone()).ToList();
        }
    }
}
