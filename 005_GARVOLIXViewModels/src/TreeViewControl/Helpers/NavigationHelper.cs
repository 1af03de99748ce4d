using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    /// <summary>
    /// Moves the tree's own selection (the IsMultiSelect highlight and the shared list of
    /// selected nodes) with the Up and Down keys, so it follows the keyboard like a plain
    /// TreeView selection. Only nodes a user can see count: visible nodes whose ancestors are
    /// all expanded. Keys pressed with Ctrl or Shift are left to MultiSelectionHelper.
    /// </summary>
    internal class NavigationHelper : IDisposable
    {
        private readonly TreeView _treeView;
        private readonly AsyncObservableCollection<NodeViewData> _nodes;
        private readonly List<NodeViewData> _selectedItems;

        public NavigationHelper(TreeView treeView, AsyncObservableCollection<NodeViewData> nodes, List<NodeViewData> selectedItems)
        {
            _treeView = treeView;
            _nodes = nodes;
            _selectedItems = selectedItems;
            _treeView.PreviewKeyDown += _treeView_PreviewKeyDown;
        }

        private void _treeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.None)
                return;
            if (e.Key != Key.Up && e.Key != Key.Down)
                return;

            var current = _selectedItems.LastOrDefault();
            if (current == null)
                return;

            var target = GetNeighbour(current, e.Key == Key.Down ? 1 : -1);
            if (target == null)
                return;

            foreach (var selected in _selectedItems)
                selected.IsMultiSelect = false;
            _selectedItems.Clear();

            target.IsMultiSelect = true;
            _selectedItems.Add(target);
        }

        /// <summary>
        /// The shown node next to the given one (step 1) or before it (step -1); null at the ends.
        /// </summary>
        private NodeViewData GetNeighbour(NodeViewData node, int step)
        {
            var shown = new List<NodeViewData>();
            CollectShown(_nodes, shown);
            var index = shown.IndexOf(node);
            if (index < 0)
                return null;
            index += step;
            return index >= 0 && index < shown.Count ? shown[index] : null;
        }

        private static void CollectShown(IEnumerable<NodeViewData> nodes, List<NodeViewData> shown)
        {
            foreach (var node in nodes)
            {
                if (!node.IsVisible || node.NodeData is FakeNodeData)
                    continue;
                shown.Add(node);
                if (node.IsExpanded)
                    CollectShown(node.Nodes, shown);
            }
        }

        public void Dispose()
        {
            _treeView.PreviewKeyDown -= _treeView_PreviewKeyDown;
        }
    }
}
